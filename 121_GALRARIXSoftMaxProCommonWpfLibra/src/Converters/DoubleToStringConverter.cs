/*
 * Shows a double as text and parses edited text back, with NaN standing for null or unparseable
 * input.
 */
using System;
using System.Windows.Data;
using System.Windows;
using System.Globalization;

namespace GALRARIX.SoftMaxPro.CommonWpfLibrary.Converters
{
    public class DoubleToStringConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            if (value == null)
            {
                return string.Empty;
            }

            // Keeps at most eight decimals and drops trailing zeros, so 1.50 shows as 1.5 and
            // 0.123456789 rounds to 0.12345679.
            return string.Format("{0:0.########}", value);
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            double returnValue = 0;
            var result = value != null && double.TryParse(value.ToString(), NumberStyles.Float, CultureInfo.CurrentCulture, out returnValue);
            if (value == null || !result)
            {
                return double.NaN;
            }

            return returnValue;
        }
    }
}
