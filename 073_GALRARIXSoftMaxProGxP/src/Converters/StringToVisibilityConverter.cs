/*
 * Shows an element only when its bound string has content. A null or empty string collapses the
 * element so it takes no layout space, while any other string, even plain whitespace, makes it
 * visible.
 */
using System;
using System.Globalization;
using System.Windows;
using System.Windows.Data;

namespace GALRARIX.SoftMaxProGxP.Converters
{
    [ValueConversion(typeof(bool), typeof(Visibility))]
    public class StringToVisibilityConverter : IValueConverter
    {

        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            if (string.IsNullOrEmpty((string)value))
                return Visibility.Collapsed;
            return Visibility.Visible;
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            throw new NotImplementedException();
        }
    }
}
