using System;
using System.Globalization;
using System.Windows.Data;

namespace SoftMaxPro.Readers.SettingsUI
{
    /// <summary>
    /// Turns true into false and false into true, both ways; used to enable a control only while a
    /// check box is cleared.
    /// </summary>
    public class InverseBooleanConverter : IValueConverter
    {
        public static readonly InverseBooleanConverter Instance = new InverseBooleanConverter();

        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            return !(value is bool && (bool)value);
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            return !(value is bool && (bool)value);
        }
    }
}
