using System;
using System.Globalization;
using System.Windows.Data;
using GALRARIX.SoftMaxPro.CommonWpfLibrary.Properties;

namespace GALRARIX.SoftMaxPro.CommonWpfLibrary.Converters
{
    /// <summary>
    /// Add "..." if the formula contains more than one lines
    /// </summary>
    public class AppendFormulaWithEllipsisConverter : IValueConverter
    {
        /// <summary>
        /// Converts a value.
        /// </summary>
        /// <returns>
        /// A converted value. If the method returns null, the valid null value is used.
        /// </returns>
        /// <param name="value">The value produced by the binding source.</param>
        /// <param name="targetType">The type of the binding target property.</param>
        /// <param name="parameter">The maximun number of chararcters.</param>
        /// <param name="culture">The culture to use in the converter.</param>
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            // A null value gives an empty string here, so a null formula comes back unchanged as
            // empty.
            string formulaVal = System.Convert.ToString(value, CultureInfo.CurrentCulture);
            // Throws a FormatException if the parameter is not an integer; the value itself is not
            // used afterwards.
            System.Convert.ToInt32(parameter, CultureInfo.CurrentCulture); // validate parameter's value is integer
            string sNewValue = string.Empty; // initialize
            System.Convert.ToInt32(Resources.Ellipsis.Length, CultureInfo.CurrentCulture);

            if (formulaVal.Contains("\n"))
            {
                int newLineCharPos = formulaVal.IndexOf("\n", StringComparison.CurrentCulture);
                // Only the text before the first line feed is kept and passed into the Ellipsis
                // format string, and carriage returns are removed, so "a+b\r\nc" keeps just "a+b".
                sNewValue = string.Format(CultureInfo.CurrentCulture, Resources.Ellipsis, formulaVal.Substring(0, newLineCharPos)).Replace("\r", string.Empty);
            }
            else
            {
                sNewValue = formulaVal;
            }
            return sNewValue;
        }

        /// <summary>
        /// Converts a value.
        /// </summary>
        /// <returns>
        /// A converted value. If the method returns null, the valid null value is used.
        /// </returns>
        /// <param name="value">The value that is produced by the binding target.</param>
        /// <param name="targetType">The type to convert to.</param>
        /// <param name="parameter">The converter parameter to use.</param>
        /// <param name="culture">The culture to use in the converter.</param>
        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            return value;
        }
    }
}
