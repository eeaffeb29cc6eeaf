using System;
using System.Globalization;

namespace GALRARIX.Utilities
{
    public static class NumericFormatter
    {
        /// <summary>
        /// This function sets the maximum number of significant digits.
        /// Similar to FormatNumberWithOnlySignificantDigits but significant digits
        /// contains the digits left of the E... in scientific notation eg 1.23450E12 = 6
        /// </summary>
        /// <param name="number"> number to format</param>
        /// <param name="numberOfSignificantDigits">max significant digits</param>
        /// <param name="formatProvider">format provider</param>
        public static string FormatNumberWithSignificantDigits(double number, int numberOfSignificantDigits, IFormatProvider formatProvider)
        {
            //The formatter below will format the number m to the specified number of sig digits
            //    Step1: Set the formatter by creating custom format string using significant digits
            string numberFormatter;
            // Sets the digits after the decimal point for the "E" and "N" formats. Values within
            // 2e-12 of zero keep the full count. Other values drop one because "E" adds the
            // leading digit: 3 digits gives "E2", and 123.456 becomes 1.23E+002.
            if (AreDoublesEqualWithTolerance(0.0, number, .000000000001))
                numberFormatter = numberOfSignificantDigits.ToString(formatProvider);
            else
                numberFormatter = (numberOfSignificantDigits - 1).ToString(formatProvider);

            if (number != 0.0)
            {
                //    Step2: Convert to positive and force exponential format
                var absNumber = Math.Abs(number);
                // Rounds to the requested digits and parses back, e.g. 0.000123456 with 3 digits
                // becomes 0.000123. The sign is restored in step 6.
                var stringNumber = Convert.ToDouble(absNumber.ToString("E" + numberFormatter, formatProvider),
                                                formatProvider);

                //    Step3: Determine  exponential multiple of numer
                var exponentValue = Math.Floor(Math.Log10(absNumber));

                //    Step4: Set numbner to string
                var formattedNumber = stringNumber.ToString(formatProvider);

                //    Step 5a: if string is still in E format then set it to significant digits plus extra digits in n
                if (formattedNumber.IndexOf("E", StringComparison.Ordinal) > 0)
                {
                    //    Re-format numeric just in case string is still in format E
                    var zeroLength = numberOfSignificantDigits + (int)Math.Abs(exponentValue) - 1 ;
                    // Example: 1.23E-05 with 3 digits has exponent -5, so 3 + 5 - 1 = 7 decimals
                    // give 0.0000123.
                    numberFormatter = "0." + new string('0', zeroLength);
                    formattedNumber = stringNumber.ToString(numberFormatter, formatProvider);
                }

                //    Step 5b: If string is not equal to as long as desired significant figures then add extra zeros
                if (formattedNumber.IndexOf(".", StringComparison.Ordinal) > 0)
                {
                    // PadRight takes a total length. 0.12 with 3 digits has exponent -1, so a
                    // length of 3 + 1 + 1 = 5 gives 0.120. 1.5 pads to length 4 and gives 1.50.
                    if (stringNumber < 1)
                        formattedNumber = formattedNumber.PadRight((numberOfSignificantDigits - (int)exponentValue + 1), '0');
                    else
                        formattedNumber = formattedNumber.PadRight((numberOfSignificantDigits + 1), '0');
                }
                else
                    if (formattedNumber.Length < numberOfSignificantDigits)
                    {
                        // An integer with fewer digits than requested gets a point and zeros: 12
                        // with 3 digits becomes 12.0.
                        formattedNumber = formattedNumber + ".";
                        var rightLen = numberOfSignificantDigits + 1;
                        formattedNumber = formattedNumber.PadRight(rightLen, '0');
                    }

                //    Step 6: Restore - to number if needed
                var bisNegative = (number < 0);
                if (bisNegative)
                {
                    formattedNumber = "-" + formattedNumber;
                }

                return formattedNumber;
            }
            // Only exact zero reaches here; 3 digits gives 0.000.
            return number.ToString("N" + numberFormatter, formatProvider);
        }

        /// <summary>
        /// Note the output of this function is always the exponetial form
        /// it does not check if the number can be represented with less
        /// characters. Use the format provider invariant culture. Trust me!!!
        /// </summary>
        /// <param name="value">value to be formated</param>
        /// <returns>the formatted value</returns>
        public static string FormatNumberToScientificNotation(double value)
        {
            var stValueInvariant = value.ToString(CultureInfo.InvariantCulture);
            // Invariant text longer than 5 characters switches to exponent form: 0.0001 becomes
            // 1e-4 and 12345.6 becomes 1.23456e+4, while 12345 is returned unchanged. The exponent
            // form uses the current culture.
            if (stValueInvariant.Length > 5)
            {
                var formatedNumber = string.Format(NumberFormatInfo.CurrentInfo,
                                                   "{0:0.#########e+0}", value);
                return formatedNumber;
            }
            else
            {
                return stValueInvariant;
            }
        }

        /// <summary>
        /// Check if 2 doubles are equal taking in to account rounding errors
        /// </summary>
        /// <param name="expected">first value</param>
        /// <param name="actual">second value</param>
        /// <param name="tolerance">the epsillon is the absolute value of the difference between
        /// two doubles typically it will be in the order of 1e-12</param>
        /// <returns>true if the values are equal within the tolerance</returns>
        public static bool AreDoublesEqualWithTolerance(double expected, double actual, double tolerance)
        {
            const double radix = 1e-12;
            var epsillon = Math.Abs(expected - actual);
            // The second clause is never stricter than the first, so this is true when the
            // difference is at most tolerance + 1e-12. A tolerance of 1e-12 therefore accepts a
            // difference of 2e-12.
            return (epsillon + radix <= tolerance || epsillon - radix <= tolerance);
        }

        /// <summary>
        /// Checks if a value can be represented without E notation
        /// Default eg 10000 == 1E-04
        /// To get 0.0001 set shortFormScientific to false
        /// </summary>
        /// <param name="value">value to check</param>
        /// <param name="shortFormScientific">whether small values are kept in short form</param>
        /// <returns>true if scientific notation is needed</returns>
        public static bool NeedScientificNotation(double value, bool shortFormScientific)
        {
            double baseNumber = Math.Abs(value);
            // 9999.5 is the smallest value that rounds to five integer digits. Zero never reports
            // true.
            bool result = ((baseNumber >= 9999.5) || (!shortFormScientific && baseNumber > 0 && baseNumber < 0.001));
            return result;
        }
    }
}
