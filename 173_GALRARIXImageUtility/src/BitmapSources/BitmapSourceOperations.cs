using System;
using GALRARIX.ImageUtility.LookupTables;
using System.Linq;
using System.Windows.Media.Imaging;

namespace GALRARIX.ImageUtility.BitmapSources
{
	/// <summary>
	/// Interface definition for IBitmapSourceOperations
	/// </summary>
	public interface IBitmapSourceOperations
	{
		/// <summary>
		/// Gets a bool value if this image has been normalized
		/// </summary>
		bool IsNormalized { get; }

		/// <summary>
		/// Method to normalize the image to pixel array max and min
		/// </summary>
		void Normalize();

		/// <summary>
		/// Method to apply lookup table to the image with given luttable
		/// </summary>
		/// <param name="lookupTable">lookuptable to use in transform</param>
		void ApplyLookupTable(ILookupTable lookupTable);

		/// <summary>
		/// Method to apply lookup table to the image with a luttable name read from a lut file
		/// </summary>
		/// <param name="lookupTable">name of lookup table to apply</param>
		void ApplyLookupTable(string lookupTable);

		/// <summary>
		/// Method to return the current luttable being used in the process
		/// </summary>
		/// <returns>the current luttable</returns>
		ILookupTable CurrentLookupTable();

		/// <summary>
		/// Returns a frozen version of the currently running bitmapsource
		/// </summary>
		/// <returns>frozen bitmapsource</returns>
		BitmapSource GetBitmapSource();
	}

	/// <summary>
	/// Class to provide tiff bitmapsource operations
	/// </summary>
	internal class BitmapSourceOperations : IBitmapSourceOperations
	{
		/// <summary>
		/// Each operation replaces this image, so Normalize and lookup tables build on the previous
		/// result.
		/// </summary>
		private BitmapSource _usedSource;
		private bool mInvert;
		private bool _isNormalized;

		/// <summary>
		/// Create a bitmapsource operation
		/// </summary>
		/// <param name="bitmapSource">image to use in operations</param>
		/// <param name="invert">initial invert value for operations</param>
		/// <returns>the IBitmapSourceOperations created</returns>
		internal static IBitmapSourceOperations Create(BitmapSource bitmapSource, bool invert)
		{
			BitmapSourceOperations operations = new BitmapSourceOperations
			{
				_usedSource = bitmapSource,
				mInvert = invert
			};

			operations.Initialize();

			return operations;
		}

		/// <summary>
		/// Method to initialize the class
		/// </summary>
		private void Initialize()
		{
			_isNormalized = false;
		}

		/// <summary>
		/// Class constructor is private
		/// </summary>
		private BitmapSourceOperations() { }

		/// <summary>
		/// property for if image is normalized
		/// </summary>
		public bool IsNormalized => _isNormalized;

		/// <summary>
		/// Returns the currently running image in the class
		/// </summary>
		public BitmapSource GetBitmapSource()
		{
			// Freezing makes the current image immutable and usable across threads; later
			// operations replace it rather than modify it.
			_usedSource.Freeze();

			return _usedSource;
		}

		/// <summary>
		/// method for normalization
		/// </summary>
		public void Normalize()
		{
			_usedSource = ImageConverterUtility.Normalize16BitTiff(_usedSource);
			_isNormalized = true;
		}

		/// <summary>
		/// method for apply lookup table
		/// </summary>
		/// <param name="lookupTable">the lookuptable to apply</param>
		public void ApplyLookupTable(ILookupTable lookupTable)
		{
			_usedSource = PerformMap(lookupTable);
		}

		/// <summary>
		/// method for apply lookup table by name from loading lut file
		/// </summary>
		/// <param name="lookupTable">lookup table to apply</param>
		public void ApplyLookupTable(string lookupTable)
		{
			ILookupTable lut = LookupTables.LookupTableLoader.GetLookupTable(lookupTable);
			if (lut != null)
			{
				// Don't apply if the luttable is linear and we are not inverting
				if (!lut.Name.Equals(LookupTables.LookupTableLoader.DefaultLut) || mInvert)
				{
					ApplyLookupTable(lut);
				}
			}
		}

		/// <summary>
		/// method to get current lookuptable
		/// </summary>
		/// <returns>the lookuptable</returns>
		public ILookupTable CurrentLookupTable()
		{
			return null;
		} 

		/// <summary>
		/// Method to perform the lookup table mapping to the image
		/// </summary>
		/// <param name="lookupTable">lookup table to aplly</param>
		/// <returns>the bitmap source with the mapping convert it to greyscale 8 bit</returns>
		private BitmapSource PerformMap(ILookupTable lookupTable)
		{
			// The mapping works on 8-bit gray, so a 16-bit source loses its low byte before
			// colouring.
			byte[] source = _usedSource.To8BitGray().ToByteArray();
			int stride = BitmapSourceHelper.Stride(24, _usedSource.PixelWidth);

			// destination array
			byte[] destinationArray = new byte[_usedSource.PixelHeight * stride];

			int index = 0;

			var colorList = lookupTable.GetColorList();

			// With invert, value s maps to entry 255 - s: 0 becomes 255 and 200 becomes 55.
			// Otherwise entry s is used, so the colour list needs at least 256 entries.
			int invterMultiplier = (mInvert) ? 255 : 0;

			foreach (byte s in source)
			{
				// The guard stops writing once fewer than 3 bytes are left, so extra gray bytes
				// cannot overrun the 3-byte-per-pixel destination.
				if (index <= destinationArray.Length - 3)
				{
					var color = colorList[Math.Abs(invterMultiplier - s)];
					destinationArray[index++] = color.Blue;
					destinationArray[index++] = color.Green;
					destinationArray[index++] = color.Red;
				}
			}

			return BitmapSourceHelper.ArrayToRgb24BitmapSource(destinationArray, _usedSource.PixelWidth, _usedSource.PixelHeight, stride, (int)_usedSource.DpiX, (int)_usedSource.DpiY);
		}
	}
}
