/*
 * Maps a wavelength between a double and its display text, with 0 standing for "All" in both
 * directions.
 */
using System;
using System.Windows;
using System.Windows.Data;

namespace SoftMaxPro.FilterMaxPlugIn.SettingsUI
{
    [ValueConversion(typeof(string), typeof(double))]
    public class WavelengthToDoubleConverter : IValueConverter
    {
        #region IValueConverter Members

        public object Convert(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            // Unboxes the value as a double, so 485.0 displays as "485" and 0 displays as "All".
            var wavelength = (double)value;
            if (wavelength == 0)
                return "All";
            else
                return wavelength.ToString();
        }

        public object ConvertBack(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            var wavelength = (string)value;

            if (wavelength == "All")
                return 0d;
            else
            {
                double result;

                // Parsing uses the current thread culture rather than the culture argument; text
                // such as "abc" yields DependencyProperty.UnsetValue, so the binding sets no
                // source value.
                if (Double.TryParse(wavelength, out result))
                    return result;
                else
                    return DependencyProperty.UnsetValue;
            }
        }

        #endregion IValueConverter Members
    }
}
