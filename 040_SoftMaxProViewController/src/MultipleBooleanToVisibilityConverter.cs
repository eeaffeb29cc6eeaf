/*
 * Drives one visibility from several bound values at once, in one direction only.
 */
using System;
using System.Globalization;
using System.Linq;
using System.Windows;
using System.Windows.Data;

namespace SoftMaxPro.ViewController
{
    /// <summary>
    /// Visible only while every bound value is true; otherwise collapsed.
    /// </summary>
    public class MultipleBooleanToVisibilityConverter : IMultiValueConverter
    {
        public object Convert(object[] values, Type targetType, object parameter, CultureInfo culture)
        {
            // An empty values array counts as all true and gives Visible; null or non-bool values
            // count as false.
            return values.All(value => value is bool && (bool)value) ? Visibility.Visible : Visibility.Collapsed;
        }

        public object[] ConvertBack(object value, Type[] targetTypes, object parameter, CultureInfo culture)
        {
            throw new NotSupportedException();
        }
    }
}
