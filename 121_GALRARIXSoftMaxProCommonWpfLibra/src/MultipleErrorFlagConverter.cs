/*
 * Combines several bound flags into one: the result is true only when every value is true, and an
 * empty array gives true.
 */
using System;
using System.Windows.Data;

namespace GALRARIX.SoftMaxPro.CommonWpfLibrary
{
    /// <summary>
    /// This class combines multiple validation results into one flag.
    /// </summary>
    public class MultipleErrorFlagConverter : IMultiValueConverter
    {
        public object Convert(object[] values, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            foreach (object value in values)
            {
                // Each value is unboxed as bool, so a non-bool entry makes the cast throw.
                if (!((bool)value))
                {
                    return false;
                }
            }
            return true;
        }

        public object[] ConvertBack(object value, Type[] targetTypes, object parameter, System.Globalization.CultureInfo culture)
        {
            throw new NotSupportedException();
        }
    }
}
