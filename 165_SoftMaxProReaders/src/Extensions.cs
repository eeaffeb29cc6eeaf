/*
 * String helpers: Right returns the last length characters of a string, and atof reads a leading
 * number from text, giving 0.0 when none parses.
 */
using System;
using System.Globalization;
using System.Linq;

namespace SoftMaxPro.Readers
{
	public static class Extensions
	{
		public static string Right(this string value, int length)
		{
			return value.Substring(value.Length - length);
		}
		public static double atof(string valueString)
		{
			double value;
			// Keeps only the leading run of digits, signs and dots, so "12.5 mV" gives 12.5 and
			// "1e5" gives 1.
			var validDigits = valueString.Trim().TakeWhile(IsValidDoubleChar).ToArray();
			// TryParse uses the invariant culture, so '.' is always the decimal point.
			if (!Double.TryParse(new string(validDigits), NumberStyles.Float | NumberStyles.AllowThousands, CultureInfo.InvariantCulture, out value))
				return 0.0;

			return value;
		}
		private static bool IsValidDoubleChar(char c) => c == '.' || c == '-' || c == '+' || Char.IsDigit(c);
	}

}
