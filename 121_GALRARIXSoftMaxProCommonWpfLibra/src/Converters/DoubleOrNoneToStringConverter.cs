/*
 * Maps a numeric binding value to display text and back, treating null, 0 and -1 alike as the
 * localized None text.
 */
using System;
using System.Globalization;
using System.Windows.Data;
using GALRARIX.SoftMaxPro.CommonWpfLibrary.Properties;

namespace GALRARIX.SoftMaxPro.CommonWpfLibrary.Converters
{
    /// <summary>
    /// The usage of this converter is to be used with datagrid or combobox model is an int,
    /// nothing is (-1) right now or none.
    /// </summary>
    public class DoubleOrNoneToStringConverter : IValueConverter
    {
        private const int none = -1;

        public object Convert(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            // The value is converted twice with the current culture; for example 0 or -1 gives the
            // None text, while 2.5 gives "2.5".
            if (value == null || (System.Convert.ToDouble(value, System.Globalization.CultureInfo.CurrentCulture) == 0) || (System.Convert.ToDouble(value, System.Globalization.CultureInfo.CurrentCulture) == none))
            {
                return Resources.None;
            }
            else
            {
                return value.ToString();
            }
        }

        public object ConvertBack(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            // Null or the None text maps back to -1, so a stored 0 that was shown as None comes
            // back as -1.
            if (value == null || ((string)value == Resources.None))
            {
                return none;
            }
            double returnVal;
            // Text that does not parse also falls back to -1 instead of raising an error.
            var result = double.TryParse(value.ToString(), NumberStyles.Float, CultureInfo.CurrentCulture, out returnVal);
            if (!result)
            {
                return none;
            }
            return returnVal;
        }
    }
}
