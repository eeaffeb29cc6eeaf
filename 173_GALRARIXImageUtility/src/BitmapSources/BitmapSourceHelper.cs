using System.Windows.Media.Imaging;

namespace GALRARIX.ImageUtility.BitmapSources
{
	using System;
	using System.Collections.Generic;
	using System.Diagnostics;
	using System.IO;
	using System.Linq;
	using System.Reflection;
	using System.Windows;
	using System.Windows.Media;
	using System.Windows.Media.Imaging;

	/// <summary>
	/// Bitmap source helper class
	/// </summary>
	public static class BitmapSourceHelper
	{
		private static readonly object Lock = new object();

		/// <summary>
		/// Static method to load TIF image from file and return as BitmapSource
		/// </summary>
		/// <param name="path">path to file</param>
		/// <returns>Loaded file as a bitmapsource</returns>
		public static BitmapSource LoadTiffImage(string path)
		{
			// A missing file gives null rather than an exception, so callers must check the
			// result.
			if (!File.Exists(path))
			{
				return null;
			}

			BitmapSource bitmapSource = null;
			try
			{
				// FileShare.ReadWrite lets the file be opened while another process still holds it
				// for writing.
				using (FileStream fileStream = new FileStream(path, FileMode.Open, FileAccess.Read, FileShare.ReadWrite))
				{
					// OnLoad reads all pixels before the stream closes, so the frame stays usable
					// after disposal; only the first frame of a multi-page TIFF is returned.
					bitmapSource = new TiffBitmapDecoder(fileStream, BitmapCreateOptions.PreservePixelFormat, BitmapCacheOption.OnLoad).Frames[0];
					fileStream.Close();
				}
			}
			catch (Exception exp)
			{
				// Decode errors are only traced and the method returns null, the same as for a
				// missing file.
				Trace.WriteLine(exp.Message);
			}

			return bitmapSource;
		}

		/// <summary>
		/// Extension method to save a bitmapSource as uncompressed tiff to a file
		/// </summary>
		/// <param name="source">bitmap to save</param>
		/// <param name="imagePath">path to file</param>
		/// <param name="metadata">optional meta data</param>
		public static void SaveAsTiffUncompressed(this BitmapSource source, string imagePath, IEnumerable<KeyValuePair<string, object>> metadata = null)
		{
			SaveAsTiffCompressed(source, imagePath, TiffCompressOption.None, metadata);
		}

		/// <summary>
		/// Extension method to save a bitmapSource as compressed tiff to a file
		/// </summary>
		/// <param name="source">bitmap to save</param>
		/// <param name="imagePath">path to file</param>
		/// <param name="compressOption">compression option</param>
		/// <param name="metadata">optional meta data</param>
		public static void SaveAsTiffCompressed(this BitmapSource source, string imagePath, TiffCompressOption compressOption, IEnumerable<KeyValuePair<string, object>> metadata)
		{
			// One static lock serialises every TIFF save in the process, including saves to
			// different paths.
			lock (Lock)
			{
				try
				{
					// FileMode.Create truncates an existing file before encoding, so a failed
					// encode leaves it empty or partial.
					using (FileStream stream = new FileStream(imagePath, FileMode.Create, FileAccess.Write))
					{
						TiffBitmapEncoder encoder = new TiffBitmapEncoder { Compression = compressOption };

						BitmapMetadata bitmapMetadata = CreateMetadata(metadata);
						BitmapFrame frame = BitmapFrame.Create(source, null, bitmapMetadata, null);

                        if (metadata != null)
                        {
                            // The in-place writer only succeeds when the frame's metadata has
                            // padding for the new values; otherwise the values are silently
                            // dropped and only the comment string from CreateMetadata remains.
                            SaveMetadata(frame, metadata);
                        }

                        encoder.Frames.Add(frame);
						
						encoder.Save(stream);
					}
				}
				catch (Exception ex)
				{
					// Failures are traced and then rethrown, so callers can tell whether the file
					// was written.
					Trace.WriteLine("Error SaveAsTiffCompressed: " + ex.Message);
					throw;
				}
			}
		}

		/// <summary>
		/// Assembly extension to get name of AssemblyCompany
		/// </summary>
		/// <param name="assembly">the assembly</param>
		/// <returns>The assembly company name or default</returns>
		public static string AssemblyCompanyName(this Assembly assembly)
		{
			try
			{
				// A missing attribute makes the cast result null and the Company access throws,
				// which lands in the catch and yields the resource default.
				return ((AssemblyCompanyAttribute)Attribute.GetCustomAttribute(assembly, typeof(AssemblyCompanyAttribute), false)).Company;
			}
			catch (Exception exp)
			{
				Trace.WriteLine("Exception getting assembly company name", exp.ToString());

				return GALRARIX.ImageUtility.Properties.Resources.CompanyName;
			}
		}

		/// <summary>
		/// Assembly extension to get the Assembly copy right name
		/// </summary>
		/// <param name="assembly">the assembly</param>
		/// <returns>The assembly copy right or default</returns>
		public static string AssemblyCopyrightName(this Assembly assembly)
		{
			string company = AssemblyCompanyName(assembly);

			int currentYear = DateTime.Now.Year;

			return string.Format(GALRARIX.ImageUtility.Properties.Resources.Copyright, currentYear, company);
		}

		/// <summary>
		/// Convert BitmapSource to 8 bit gray
		/// </summary>
		/// <param name="decoder">bitmapsource to convert</param>
		/// <returns>converted bitmapsource</returns>
		public static BitmapSource To8BitGray(this BitmapSource decoder)
		{
			FormatConvertedBitmap fcb = new FormatConvertedBitmap();
			fcb.BeginInit();
			fcb.Source = decoder;
			fcb.DestinationFormat = PixelFormats.Gray8;
			fcb.EndInit();

			return fcb;
		}

		/// <summary>
		/// Convert BitmapSource to 16 bit gray
		/// </summary>
		/// <param name="decoder">bitmapsource to convert</param>
		/// <returns>converted bitmapsource</returns>
		public static BitmapSource To16BitGray(this BitmapSource decoder)
		{
			// An image already in Gray16 is returned as is, not copied or frozen.
			if (decoder.Format == PixelFormats.Gray16)
			{
				return decoder;
			}

			FormatConvertedBitmap fcb = new FormatConvertedBitmap();
			fcb.BeginInit();
			fcb.Source = decoder;
			fcb.DestinationFormat = PixelFormats.Gray16;
			fcb.EndInit();
			// Freezing before caching lets the converted image be used from other threads.
			fcb.Freeze();

			// CachedBitmap with OnLoad runs the conversion once now instead of on every pixel
			// read.
			return new CachedBitmap(fcb, BitmapCreateOptions.PreservePixelFormat, BitmapCacheOption.OnLoad);
		}

		/// <summary>
		/// Calculate Plane BytesPerPixel count for a bittDepth
		/// </summary>
		/// <param name="bitDepth">value of bits per pixel</param>
		/// <returns>value of bytes per pixel</returns>
		private static int CalculatePlaneByteDepth(int bitDepth)
		{
			// Rounds up to whole bytes: 12 bits gives 2, 24 gives 3, 1 gives 1.
			return (bitDepth + 7) / 8;
		}

		/// <summary>
		/// Calculate stride for a bitmap source
		/// </summary>
		/// <param name="bitDepth">bit depth of source</param>
		/// <param name="width">width of source</param>
		/// <returns>value of stride</returns>
		public static int Stride(int bitDepth, int width)
		{
			// No row padding is added, so for 24-bit images width 5 gives 15, not a 4-byte-aligned
			// 16. Sub-byte formats still take one byte per pixel.
			return width * CalculatePlaneByteDepth(bitDepth);
		}

		/// <summary>
		/// Extension method to calculate stride for a bitmap source
		/// </summary>
		/// <param name="source">bitmapsource</param>
		/// <returns>calculated stride</returns>
		public static int Stride(this BitmapSource source)
		{
			return Stride(source.Format.BitsPerPixel, source.PixelWidth);
		}

		/// <summary>
		/// Extension method to convert BitmapSource to a byte array
		/// </summary>
		/// <param name="source">bitmapsource</param>
		/// <returns>array of bytes</returns>
		public static byte[] ToByteArray(this BitmapSource source)
		{
			// Locking on the instance only serialises callers that also lock on it.
			lock (source)
			{
				byte[] bytes = new byte[source.PixelHeight * source.Stride()];
				source.CopyPixels(bytes, source.Stride(), 0);

				return bytes;
			}
		}

		/// <summary>
		/// Extension method to convert bitmapSource to Ints
		/// </summary>
		/// <param name="source">the Bitmapsource</param>
		/// <returns>Array of unsigned ints</returns>
		public static uint[] ToIntArray(this BitmapSource source)
		{
			// Every input is read as 16-bit gray, so colour images lose their colour here.
			BitmapSource gray = (source.Format == PixelFormats.Gray16) ? source : To16BitGray(source);

			byte[] bytes = ToByteArray(gray);
			uint[] imageInts = new uint[gray.PixelHeight * gray.PixelWidth];

			int index = 0;
			// Reads little-endian pairs: bytes 0x34, 0x12 give 0x1234 = 4660. The loop steps by
			// two, since it increments i once in the body and once in the header.
			for (int i = 0; i < bytes.Length - 1; i++)
			{
				imageInts[index] = (bytes[i + 1] * 256u) + bytes[i];
				i++;
				index++;
			}

			return imageInts;
		}

		/// <summary>
		/// Extension method to convert uint[] to byteArray
		/// </summary>
		/// <param name="intArray">uints to convert</param>
		/// <returns>resulting byte array</returns>
		public static byte[] ToByteArray(this uint[] intArray)
		{
			// Each value becomes two little-endian bytes; only the low 16 bits survive, so 70000
			// is written as 4464.
			byte[] bytes = new byte[intArray.Length * 2];
			for (int i = 0; i < intArray.Length; i++)
			{
				bytes[(i * 2) + 1] = (byte)(intArray[i] / 256);
				// This is the low byte: intArray[i] minus 256 times the high byte already stored.
				bytes[i * 2] = (byte)(intArray[i] - (bytes[(i * 2) + 1] * 256));
			}

			return bytes;
		}

		/// <summary>
		/// Create bitmap metadata from a list of key value pairs
		/// </summary>
		/// <param name="metadata">list to use as source</param>
		/// <returns>created bitmapmetada</returns>
		private static BitmapMetadata CreateMetadata(IEnumerable<KeyValuePair<string, object>> metadata)
		{
            if (metadata == null)
            {
                return null;
            }

			// Metadata is built in the TIFF layout to match the TiffBitmapEncoder used for saving.
			BitmapMetadata bitmapMetadata = new BitmapMetadata("tiff");
			// GetEntryAssembly is null when called from unmanaged hosts, such as some test
			// runners.
			Assembly assembly = Assembly.GetEntryAssembly();
			bitmapMetadata.Copyright = assembly.AssemblyCopyrightName();
			bitmapMetadata.ApplicationName = assembly.GetName().Name;

			string comment = string.Empty;
			foreach (KeyValuePair<string, object> pair in metadata)
			{
				if (!string.IsNullOrEmpty(comment))
				{
					comment += ",";
				}

				// Pairs are joined as key TAB value and separated by commas: a=1,b=2 gives
				// "a\t1,b\t2".
				comment += pair.Key + "\t" + pair.Value;
			}

			bitmapMetadata.Comment = comment;

			return bitmapMetadata;
		}

		/// <summary>
		/// Save metadata by way of bitmapFrame
		/// </summary>
		/// <param name="frame">frame to save tif metadata to</param>
		/// <param name="metadata">metadata to save as tif</param>
		private static void SaveMetadata(this BitmapFrame frame, IEnumerable<KeyValuePair<string, object>> metadata)
		{
			InPlaceBitmapMetadataWriter metadataWriter = frame.CreateInPlaceBitmapMetadataWriter();
			// A null writer means the keys are never written.
			if (metadataWriter == null)
			{
				return;
			}

			foreach (KeyValuePair<string, object> pair in metadata)
			{
				// Keys are used as metadata query paths, so each key must be a valid query for the
				// TIFF layout.
				metadataWriter.SetQuery(pair.Key, pair.Value);
			}

			metadataWriter.TrySave();
		}

		/// <summary>
		/// bitmapsource extension to save as bmp
		/// </summary>
		/// <param name="source">image to save</param>
		/// <param name="imagePath">location to save image to</param>
		public static void SaveAsBMP(this BitmapSource source, string imagePath)
		{
			using (FileStream stream = new FileStream(imagePath, FileMode.Create, FileAccess.Write))
			{
				BmpBitmapEncoder encoder = new BmpBitmapEncoder();
				encoder.Frames.Add(BitmapFrame.Create(source));
				encoder.Save(stream);
				stream.Close();
			}
		}

		/// <summary>
		/// Extension to save to jpeg
		/// </summary>
		/// <param name="source">image to save</param>
		/// <param name="imagePath">location to save image to</param>
		public static void SaveAsJpeg(this BitmapSource source, string imagePath)
		{
			using (FileStream stream = new FileStream(imagePath, FileMode.Create, FileAccess.Write))
			{
				JpegBitmapEncoder encoder = new JpegBitmapEncoder();
				encoder.Frames.Add(BitmapFrame.Create(source));
				// 100 is the highest quality the JPEG encoder accepts.
				encoder.QualityLevel = 100;
				encoder.Save(stream);
				stream.Close();
			}
		}

		/// <summary>
		/// Extension to convert byte array to bitmapsource
		/// </summary>
		/// <param name="pixels">array of pixel data</param>
		/// <param name="width">width of image in pixels</param>
		/// <param name="height">height of image in pixels</param>
		/// <param name="stride">stide of image</param>
		/// <param name="dpiX">dpi setting in x</param>
		/// <param name="dpiY">dpi setting in y</param>
		/// <returns>result Bitmapsource</returns>
		public static BitmapSource ArrayToGrayScaleBitmapSource(this byte[] pixels, int width, int height, int stride, int dpiX, int dpiY)
		{
			// Bytes must be little-endian 16-bit gray, with stride at least width times 2.
			return BitmapSource.Create(width, height, dpiX, dpiY, PixelFormats.Gray16, BitmapPalettes.Gray16, pixels, stride);
		}

		/// <summary>
		/// Extension to convert byte array to bitmapsource
		/// </summary>
		/// <param name="pixels">array of pixel data</param>
		/// <param name="width">width of image in pixels</param>
		/// <param name="height">height of image in pixels</param>
		/// <param name="stride">stide of image</param>
		/// <returns>result Bitmapsource</returns>
		public static BitmapSource ArrayToGrayScaleBitmapSource(this byte[] pixels, int width, int height, int stride)
		{
			return ArrayToGrayScaleBitmapSource(pixels, width, height, stride, 96, 96);
		}

		/// <summary>
		/// Extension to convert a uint array to bitmap array
		/// </summary>
		/// <param name="pixels">array of pixel data</param>
		/// <param name="width">width of image in pixels</param>
		/// <param name="height">height of image in pixels</param>
		/// <param name="stride">stride of image</param>
		/// <returns>result Bitmapsource</returns>
		public static BitmapSource ArrayIntToGrayScaleBitmapSource(this uint[] pixels, int width, int height, int stride)
		{
			// Stride must match the 2 bytes per value produced by ToByteArray, that is width times
			// 2.
			return ArrayToGrayScaleBitmapSource(ToByteArray(pixels), width, height, stride, 96, 96);
		}

		/// <summary>
		/// Extension to convert byte array to bitmapsource
		/// </summary>
		/// <param name="pixels">array of pixel data</param>
		/// <param name="width">width of image in pixels</param>
		/// <param name="height">height of image in pixels</param>
		/// <param name="stride">stride of image</param>
		/// <param name="dpiX">dpi setting in x</param>
		/// <param name="dpiY">dpi setting in y</param>
		/// <returns>result Bitmapsource</returns>
		public static BitmapSource ArrayToRgb24BitmapSource(this byte[] pixels, int width, int height, int stride, int dpiX, int dpiY)
		{
			// Pixels are read in blue, green, red order, matching PerformMap.
			return BitmapSource.Create(width, height, dpiX, dpiY, PixelFormats.Bgr24, BitmapPalettes.Halftone256, pixels, stride);
		}
	}
}
