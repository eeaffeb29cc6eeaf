/*
 * Accepts text typed by the user only if it is all numeric characters or, for fixed-point input,
 * the lone decimal separator.
 */
using System;
using System.Linq;
using System.Globalization;

namespace Pellalin.NX.ViewModels
{
    public static class UserInputFilters
    {
        public static bool IntegerInputTextFilter(string text)
        {
            // Char.IsNumber accepts any Unicode number character. Empty text passes because Any
            // finds nothing.
            return !text.Any(c => !Char.IsNumber(c));
        }

        public static bool FixedPointInputTextFilter(string text)
        {
            // The separator follows the current culture's setting.
            var decimalSeparator = NumberFormatInfo.CurrentInfo.NumberDecimalSeparator;
            return (!text.Any(c => !Char.IsNumber(c)) || text.Equals(decimalSeparator));
        }
    }
}
