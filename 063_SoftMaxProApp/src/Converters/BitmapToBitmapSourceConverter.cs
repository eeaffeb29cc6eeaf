using System;
using System.Drawing;
using System.Globalization;
using System.Windows.Data;

namespace SoftMaxProApp.Converters
{
    /// <summary>
    /// Turns a GDI+ bitmap (a plug-in menu icon) into a WPF image source; null stays null.
    /// </summary>
    public class BitmapToBitmapSourceConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            var bitmap = value as Bitmap;
            return bitmap == null ? null : bitmap.ToBitmapSource();
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            throw new NotSupportedException();
        }
    }
}
