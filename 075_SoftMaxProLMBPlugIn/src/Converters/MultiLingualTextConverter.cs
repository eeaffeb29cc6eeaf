using System;
using System.Globalization;
using System.Windows.Data;
using SoftMaxPro.LMBPlugIn.Properties;

namespace SoftMaxPro.LMBPlugIn.Converters
{
    /// <summary>
    /// Turns a resource key into the plug-in's text for it; a key without text is shown as it is.
    /// </summary>
    public class MultiLingualTextConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            var key = value as string;
            return key == null ? value : Resources.ResourceManager.GetString(key, Resources.Culture) ?? key;
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            throw new NotSupportedException();
        }
    }
}
