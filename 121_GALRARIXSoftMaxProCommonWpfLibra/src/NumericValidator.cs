/*
 * Checks, one character at a time, whether a string is made only of digits and the extra symbols
 * each caller permits. The shorter overloads supply allowF as false and either the current
 * culture's number format or the invariant format, and all of them end in the six-argument
 * version. Only the set of characters is checked, not their order, so "1-2" passes when signs are
 * allowed.
 */
using System;
using System.Globalization;

namespace GALRARIX.SoftMaxPro.CommonWpfLibrary
{
    /// <summary>
    /// Deals with validation of numeric strings.
    /// </summary> 
    public static class NumericValidator
    {
        #region Functions
        public static bool AreAllValidNumericChars(string value, bool isInteger,
            bool allowNumberDecimalSeparatorOnly, bool allowPlusMinusSignOnly)
        {
            return AreAllValidNumericChars(value, isInteger, allowNumberDecimalSeparatorOnly, allowPlusMinusSignOnly, false);
        }

        public static bool AreAllValidNumericCharsInvariant(string value, bool isInteger,
            bool allowNumberDecimalSeparatorOnly, bool allowPlusMinusSignOnly)
        {
            return AreAllValidNumericChars(value, isInteger, allowNumberDecimalSeparatorOnly, allowPlusMinusSignOnly, false, NumberFormatInfo.InvariantInfo);
        }

        public static bool AreAllValidNumericChars(string value, bool isInteger,
            bool allowNumberDecimalSeparatorOnly, bool allowPlusMinusSignOnly, bool allowF)
        {
            return AreAllValidNumericChars(value, isInteger, allowNumberDecimalSeparatorOnly, allowPlusMinusSignOnly, allowF, NumberFormatInfo.CurrentInfo);
        }

        public static bool AreAllValidNumericChars(string value, bool isInteger,
            bool allowNumberDecimalSeparatorOnly, bool allowPlusMinusSignOnly, bool allowF, NumberFormatInfo numberFormat)
        {
            // Null or empty text is reported as valid, so callers that need a value must test the
            // length themselves.
            if (!string.IsNullOrEmpty(value))
            {
                int length = value.Length;
                for (int iChar = 0; iChar < length; iChar++)
                {
                    char Char = value[iChar];
                    string charAsString = Char.ToString();

                    // For decimals, allowNumberDecimalSeparatorOnly narrows the extras to the
                    // separator alone. Otherwise signs, the separator and E or e are accepted, and
                    // allowF is ignored. Example with '.' as separator: "1.5e3" passes in the wide
                    // mode and fails at 'e' in the narrow one.
                    if (!isInteger)
                    {
                        if (allowNumberDecimalSeparatorOnly)
                        {
                            if (charAsString == numberFormat.NumberDecimalSeparator) continue;
                        }
                        else
                        {
                            if (charAsString == numberFormat.NegativeSign || charAsString == numberFormat.PositiveSign
                                || charAsString == numberFormat.NumberDecimalSeparator || charAsString == "E" || charAsString == "e") continue;
                        }
                    }
                    else if (allowPlusMinusSignOnly && (charAsString == numberFormat.NegativeSign || charAsString == numberFormat.PositiveSign)
                        || (allowF && (charAsString == "F" || charAsString == "f"))) continue;

                    // char.IsDigit accepts any Unicode decimal digit, not only 0 to 9.
                    if (!char.IsDigit(Char))
                        return false;
                }

                return true;
            }
            return true;
        }


        #endregion
    }
}
