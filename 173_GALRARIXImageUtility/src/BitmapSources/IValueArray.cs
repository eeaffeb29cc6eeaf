using System.Collections.Generic;
using System.Windows;
using System.Windows.Media.Imaging;

namespace GALRARIX.ImageUtility.BitmapSources
{
	/// <summary>
	/// Interface definition for array of values
	/// </summary>
	internal interface IValueArray
	{
		/// <summary>
		/// collection of the values of the array
		/// </summary>
		/// <returns>the collecdtion</returns>
		IEnumerable<uint> Values();

		/// <summary>
		/// the maximum value top the array
		/// </summary>
		uint MaxValue { get; }

		/// <summary>
		/// the minimum value to the data set
		/// </summary>
		uint MinValue { get; }

		/// <summary>
		/// Method to retrieve the value at a given x, y
		/// </summary>
		/// <param name="x">x position</param>
		/// <param name="y">y position</param>
		/// <returns>the value in the array</returns>
		uint? GetValue(uint x, uint y);

		/// <summary>
		/// Method to retrieve the normalized value at a given x, y
		/// </summary>
		/// <param name="x">x position</param>
		/// <param name="y">y position</param>
		/// <returns>the normilzed value in the array</returns>
		uint? GetNormalizedValue(uint x, uint y);

		/// <summary>
		/// method to subtract values in the array by a given multiplier
		/// </summary>
		/// <param name="value">multiplier to apply</param>
		/// <returns>array with the values subtracted by by the multiplier</returns>
		BitmapSource SubtractValues(int value);

		/// <summary>
		/// method to get the maximum value within a area of the image
		/// </summary>
		/// <param name="area">area to look at</param>
		/// <returns>the max value in the area</returns>
		uint GetMaxValue(Rect  area);
	}
}
