/*
 * Multi-binding converter whose result is true only when every bound value is a boxed true.
 */
using System;
using System.Globalization;
using System.Linq;
using System.Windows.Data;

namespace SoftMaxProApp.Converters
{
    /// <summary>
    /// Enabled only while every bound value is true.
    /// </summary>
    public class MultipleBooleanToEnableConverter : IMultiValueConverter
    {
        public object Convert(object[] values, Type targetType, object parameter, CultureInfo culture)
        {
            // A value that is not a bool counts as false; an empty array gives true, because All
            // holds for no elements.
            return values.All(value => value is bool && (bool)value);
        }

        public object[] ConvertBack(object value, Type[] targetTypes, object parameter, CultureInfo culture)
        {
            throw new NotSupportedException();
        }
    }
}
