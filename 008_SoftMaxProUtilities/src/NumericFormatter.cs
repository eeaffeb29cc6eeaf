namespace SoftMaxPro.Utilities
{
    using System;
    using System.Globalization;

    using DocumentModelInterface;

    using DocumentModelWrapper;

    /// <summary>
    /// Formats a number as a string.
    /// </summary>
    public sealed class NumericFormatter
    {
        private NumericFormatter()
        {
        }

        /// <summary>
        /// Format a value according to the format object.
        /// </summary>
        /// <param name="format">The format to use.</param>
        /// <param name="value">the value to format.</param>
        /// <returns>The corresponding string representation.</returns>
        public static string Format(NumberFormatBase format, double value)
        {
            DocumentModelWrapper.NumberFormat numberFormat = new DocumentModelWrapper.NumberFormat();
            numberFormat.Set(format);
            return numberFormat.GetStringRepresentationOf(value);
        }

        /// <summary>
        /// Attmepts to create a string from the specified value for use in displaying in the EndpointsEditor dialog
        /// </summary>
        /// <param name="value">value to be displayed</param>
        /// <param name="numberOfSignificantFigures">number of sig figures to display</param>
        /// <param name="numberOfSignificantFiguresForScientific">number of sig figures for scientific notation display</param>
        /// <param name="isForPlate">indicates if the value being converted to a string is for a plate, if yes then partial string representation are handled differently</param>
        /// <returns>If the value is NaN returns string value as NaN else converts the value to a string based on the requeirements of the EndpointsEditor dialog</returns>
        public static string EndpointDisplayValue(double value, int numberOfSignificantFigures, int numberOfSignificantFiguresForScientific, bool isForPlate)
        {
            string returnStr = string.Empty;

            if (double.IsNaN(value))
            {
                returnStr += "NaN";
            }
            else
            {
                returnStr = isForPlate ?
                    GetContentStringForPlate(value, numberOfSignificantFigures, numberOfSignificantFiguresForScientific, true) :
                    GetContentString(value, numberOfSignificantFigures, numberOfSignificantFiguresForScientific, true);    
            }            

            // An empty char array to TrimEnd trims white space.
            return returnStr.TrimEnd(new char[] { });
        }

        /// <summary>
        /// Static method to take a double and return a formatted string per the parameters passed in.
        /// </summary>
        /// <param name="value">Value to format.</param>
        /// <param name="numberOfSignificantFigures">Number of significant figures.</param>
        /// <param name="significantFiguresForScientificDisplay">Significant Figures for Scientific Notation.</param>
        /// <returns>Formatted string that represents the value passed in using signifcant figures.</returns>
        public static string FormatNumber(double value, int numberOfSignificantFigures, int significantFiguresForScientificDisplay)
        {
            return GetContentString(value, numberOfSignificantFigures, significantFiguresForScientificDisplay, false);
        }

        /// <summary>
        /// Static method to take a double and return a formatted string per the parameters passed in.
        /// </summary>
        /// <param name="value">Value to format.</param>
        /// <returns>Formatted string that represents the value passed in using signifcant figures.</returns>
        public static string FormatNumber(double value)
        {
            return GetContentString(value);
        }

        /// <summary>
        /// Overload to take a double and return a formatted string per the parameters passed in.
        /// </summary>
        /// <param name="value">Value to format.</param>
        /// <returns>Formatted string that represents the value passed in using signifcant figures.</returns>
        private static string GetContentString(double value)
        {
            return GetContentString(value, 4, 2, false);
        }

        /// <summary>
        /// Static method to take a double and return a formatted string per the parameters passed in.
        /// </summary>
        /// <param name="value">Value to format.</param>
        /// <param name="numberOfSignificantFigures">Number of significant figures.</param>
        /// <param name="significantFiguresForScientificDisplay">Significant Figures for Scientific Notation.</param>
        /// <param name="shotformScientific">Bool indicates whether short form scientific representation should be used.</param>
        /// <returns>Formatted string that represents the value passed in using signifcant figures.</returns>
        private static string GetContentString(double value, int numberOfSignificantFigures, int significantFiguresForScientificDisplay, bool shotformScientific)
        {
            // Output always uses en-US separators regardless of the user's culture;
            // DoubleInvariantToCurrentCultureString converts afterward when needed.
            System.Globalization.CultureInfo usCultureInfo = new System.Globalization.CultureInfo("en-us");

            string contentStr = string.Empty;

            if (double.IsNaN(value))
            {
                contentStr = string.Empty;
            }
            else if (GALRARIX.Utilities.NumericFormatter.NeedScientificNotation(value, shotformScientific))
            {
                // The pattern keeps one leading digit plus N-1 decimals; for example, N=2 gives
                // 0.0e+0, so 12345 becomes 1.2e+4.
                string tmpArg = "0." + new string('0', significantFiguresForScientificDisplay - 1) + "e+0";
                if (shotformScientific)
                {
                    // The e-0 pattern shows a sign only for negative exponents, so 12345 becomes
                    // 1.2e4.
                    tmpArg = "0." + new string('0', significantFiguresForScientificDisplay - 1) + "e-0";
                }

                contentStr += value.ToString(tmpArg, usCultureInfo);
            }
            else if (Math.Abs(value) < 1)
            {
                // A count of 3 gives 0.00, so 0.1234 becomes 0.12. A significant-figure count of 0
                // or less makes new string throw.
                string tmpArg = "0." + new string('0', numberOfSignificantFigures - 1);
                contentStr += value.ToString(tmpArg, usCultureInfo);
            }
            else
            {
                contentStr += GALRARIX.Utilities.NumericFormatter.FormatNumberWithSignificantDigits(value, numberOfSignificantFigures, usCultureInfo);
            }

            return contentStr;
        }

        /// <summary>
        /// Attmepts to create a string from the specified value for use in displaying in the plate in the plate editor
        /// </summary>
        /// <param name="value">value to be displayed</param>
        /// <param name="numberOfSignificantFigures">number of sig figures to display</param>
        /// <param name="significantFiguresForScientificDisplay">number of sig figures for scientific notation display</param>
        /// <param name="shotformScientific">bool indicating if shortform scientific notation should be used</param>
        /// <returns>string representing the double value</returns>
        private static string GetContentStringForPlate(double value, int numberOfSignificantFigures, int significantFiguresForScientificDisplay, bool shotformScientific)
        {
            string contentStr = string.Empty;

            // with 4 sig figs, values at or below -999.5 are shown in scientific notation
            bool useTwoSigFigs = numberOfSignificantFigures == 4 && value <= -999.5;

            // the display of 999.9, uses 4 sig figs, but it should use 3 sig figs
            if (numberOfSignificantFigures == 4 && value < 1000)
            {
                numberOfSignificantFigures = 3;
                // Values at or below -100.5 keep 3 figures, while values from -100 to just below 0
                // drop to 2.
                if (value < 0 && value >= -100)
                {
                    // Negative numbers down to -100 use 2 sig figs
                    numberOfSignificantFigures = 2;
                }
            }
            else if (value < 10)
            {
                // if the value is less than 10, use the following number of digits
                // 1.00000e-10 --> 1.0000e-10 , 0.000010000 --> 0.00001000
                numberOfSignificantFigures--;
            }

            if (double.IsNaN(value))
            {
                contentStr = string.Empty;
            }
            else if (useTwoSigFigs || GALRARIX.Utilities.NumericFormatter.NeedScientificNotation(value, shotformScientific))
            {
                // The byte cast wraps for a figure count of 0, giving 255 decimals.
                contentStr += new DocumentModelWrapper.NumberFormat(true, true, (byte)(significantFiguresForScientificDisplay - 1), false, 0).GetStringRepresentationOf(value);
            }
            else if (Math.Abs(value) < 1)
            {
                contentStr += new DocumentModelWrapper.NumberFormat(false, true, (byte)(numberOfSignificantFigures - 1), false, 0).GetStringRepresentationOf(value);
            }
            else
            {
                contentStr += new DocumentModelWrapper.NumberFormat(false, false, 0, true, (byte)numberOfSignificantFigures).GetStringRepresentationOf(value);
            }

            return contentStr;
        }

        /// <summary>
        /// Gets the current culture string of the values where the input is in InvariantCulture format
        /// </summary>
        /// <param name="inString">The InvariantCulture format string</param>
        /// <returns>The current culture format string</returns>
        public static string DoubleInvariantToCurrentCultureString(string inString)
        {
            string outString = inString;

            // Strings that do not parse, including null, are returned unchanged.
            if (double.TryParse(inString, NumberStyles.Float, CultureInfo.InvariantCulture, out double inDouble))
            {
                outString = inDouble.ToString(CultureInfo.CurrentCulture);
            }

            return outString;
        }
    }
}
