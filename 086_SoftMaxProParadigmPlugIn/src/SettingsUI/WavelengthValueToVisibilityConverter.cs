/*
 * One-way converter from a string to Visibility: a non-empty string gives Visible, while null, an
 * empty string or any non-string value gives Collapsed.
 */
using System;
using System.Windows;
using System.Windows.Data;

namespace SoftMaxPro.ParadigmPlugIn.SettingsUI
{
    [ValueConversion(typeof(String), typeof(Visibility))]
    public class WavelengthValueToVisibilityConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            if ((value != null) && (value is String))
            {
                return string.IsNullOrEmpty(value as string) ? Visibility.Collapsed : Visibility.Visible;
            }

            return Visibility.Collapsed;
        }

        /// <summary>
        /// Conversion back is not supported; it returns null for any input.
        /// </summary>
        public object ConvertBack(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            return null;
        }
    }
}
