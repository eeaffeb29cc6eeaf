/*
 * Inverts a bool binding in both directions, so a two-way binding writes back the negation of what
 * the target shows.
 */
using System;
using System.Globalization;
using System.Windows.Data;

namespace GALRARIX.SoftMaxPro.CommonWpfLibrary
{
    /// <summary>
    /// Condition Converter using XAML
    /// </summary>
    public class NegateConditionConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            // The value must be a boxed bool.
            return !(bool)value;
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            return !(bool)value;
        }
    }
}
