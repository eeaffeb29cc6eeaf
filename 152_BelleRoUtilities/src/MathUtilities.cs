using System;

namespace BelleRo.Utilities
{
	/// <summary>
	/// A static class containing useful math functions.
	/// </summary>
	public static class MathUtilities
	{
		/// <summary>
		/// Round a number to a certain number of significant digits.
		/// </summary>
		/// <param name="value">Number to round.</param>
		/// <param name="desiredNumberOfDigits">
		/// Number of significant digits to round to.
		/// Accepts numbers greater than zero.
		/// If zero or less is provided the number is rounded to one significant digit.
		/// </param>
		/// <returns>
		/// The passed value rounded to the specified number of significant digits.
		/// </returns>
		public static double RoundToSignificantDigits(double value, int desiredNumberOfDigits)
		{
			// Turned into the exponent of the last kept digit: 3 digits become 2, and 0 or less
			// become 0.
			desiredNumberOfDigits = Math.Max(desiredNumberOfDigits, 1) - 1;

			// Zero is special-cased since Log10(0) is negative infinity. For 123.456 the exponent
			// is 2; the floor rounds toward negative infinity, so 0.0456 gives -2.
			var wholeDigitCount = value.Equals(0.0) ? 0 : (int)Math.Floor(Math.Log10(Math.Abs(value)));
			var decimalDigitsGreaterThanSelection = wholeDigitCount - desiredNumberOfDigits;

			// For 123.456 with 2 digits the step is 10^(2-1)=10, so Round(12.3456)*10 = 120.
			// Math.Round uses banker's rounding, so halves go to the even digit.
			var roundedNumber = (Math.Round(value / Math.Pow(10, decimalDigitsGreaterThanSelection))
			    * Math.Pow(10, decimalDigitsGreaterThanSelection));

			return roundedNumber;
		}
	}
}
