using System.Linq;
using System.Windows.Media.Imaging;

namespace GALRARIX.ImageUtility.BitmapSources
{
	/// <summary>
	/// Class to provide image conversion functionallity
	/// </summary>
	public static class ImageConverterUtility
	{
		/// <summary>
		/// Method to calculate the normalized value
		/// </summary>
		/// <param name="dataPoint">max or min data point from image</param>
		/// <param name="dataMax">max value in a dataset</param>
		/// <param name="dataMin">min value in the data set</param>
		/// <param name="targetMax">target max value</param>
		/// <param name="targetMin">target min value</param>
		/// <returns>the normalized valus</returns>
		public static ushort GetNormalizedValue(uint dataPoint, uint dataMax, uint dataMin, uint targetMax, uint targetMin)
		{
			// The difference is taken in uint, so values below dataMin wrap to large numbers and
			// are then clamped to targetMax. For example, 1000 in the range 0 to 2000 maps to
			// 32767.
			double normalizedValue = (double)(dataPoint - dataMin) / (dataMax - dataMin) * (targetMax - targetMin) + targetMin;
			return normalizedValue > targetMax ? (ushort)targetMax : (ushort)normalizedValue;
		}

		/// <summary>
		/// extension method for a bitmap source to normalized 16 bit tiff
		/// </summary>
		/// <param name="source">bitmapSource to normilze</param>
		/// <returns>normalized bitmap source</returns>
		public static BitmapSource Normalize16BitTiff(this BitmapSource source)
		{
			BitmapSource gray = BitmapSourceHelper.To16BitGray(source);
			int stride = BitmapSourceHelper.Stride(gray);

			uint[] scaledIntArray = BitmapSourceHelper.ToIntArray(gray);

			uint dataMax = scaledIntArray.Max();
			uint dataMin = scaledIntArray.Min();

			// For a uniform image the minimum becomes 0, which avoids dividing by zero; a uniform
			// value of 500 maps to full white.
			if (dataMin == dataMax)
			{
				dataMin = 0; // set for a blank image
			}

			// Saturated 65535 pixels are left out of the maximum so that they do not compress the
			// stretch; they are clamped to 65535 later.
			if (dataMax == 65535) // dont' want to use this as the max value
			{
				dataMax = 0;
				foreach (uint d in scaledIntArray)
				{
					if ((dataMax < d) && (d < 65535))
					{
						dataMax = d;
					}
				}
			}

			for (int i = 0; i < scaledIntArray.Length; i++)
			{
				scaledIntArray[i] = GetNormalizedValue(scaledIntArray[i], dataMax, dataMin, 65535, 0);
			}

			// Normalised values fit in 16 bits, so the 2-byte packing does not lose data.
			return BitmapSourceHelper.ArrayToGrayScaleBitmapSource(BitmapSourceHelper.ToByteArray(scaledIntArray), gray.PixelWidth, gray.PixelHeight, stride);
		}
	}
}
