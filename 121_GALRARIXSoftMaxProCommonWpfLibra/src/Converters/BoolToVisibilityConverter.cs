/*
 * Converts a bool to a WPF Visibility and back: true shows the element, false hides it in the way
 * the parameter names.
 */
using System;
using System.Globalization;
using System.Windows;
using System.Windows.Data;

namespace GALRARIX.SoftMaxPro.CommonWpfLibrary.Converters
{
    /// <summary>
    /// True shows the element; false gives the Visibility passed as parameter, or Collapsed.
    /// </summary>
    public class BoolToVisibilityConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            if ((bool)value)
            {
                return Visibility.Visible;
            }

            // Parameter Visibility.Hidden gives Hidden; any other parameter, including a string,
            // gives Collapsed.
            return parameter is Visibility ? parameter : Visibility.Collapsed;
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            // Hidden and Collapsed both give false.
            return (Visibility)value == Visibility.Visible;
        }
    }
}
