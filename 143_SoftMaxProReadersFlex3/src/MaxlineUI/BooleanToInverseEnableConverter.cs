using System;
using System.Globalization;
using System.Windows;
using System.Windows.Data;

namespace SoftMaxPro.ReadersFlex3.MaxlineUI
{
    /// <summary>
    /// converts boolean values to their inverse, e.g. to disable a control while a flag is set
    /// </summary>
    public class BooleanToInverseEnableConverter : IValueConverter
    {
        /// <summary>
        /// Anything other than true, including DependencyProperty.UnsetValue, gives true, so a
        /// control stays enabled until the flag is known.
        /// </summary>
        public object Convert(object value, Type targetType, object parameter, CultureInfo cultureInfo)
        {
            if (value != DependencyProperty.UnsetValue)
            {
                if (((bool)value) == true)
                {
                    return false;
                }
            }
            return true;
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo cultureInfo)
        {
            throw new NotSupportedException("BooleanToInverseEnableConverter.ConvertBack is not supported");
        }
    }
}
