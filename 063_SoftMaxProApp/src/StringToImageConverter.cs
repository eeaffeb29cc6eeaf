/*
 * One-way converter that builds an Image control from a path string.
 */
using System;
using System.Globalization;
using System.Windows.Controls;
using System.Windows.Data;
using System.Windows.Media.Imaging;

namespace SoftMaxProApp
{
    /// <summary>
    /// Shows the image at the bound pack path (surrounding spaces are ignored).
    /// </summary>
    public class StringToImageConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            var path = value as string;
            // Null, non-string, empty or whitespace-only values give no image.
            if (string.IsNullOrWhiteSpace(path))
            {
                return null;
            }
            // RelativeOrAbsolute accepts both pack URIs and relative paths: " /a.png " becomes the
            // relative URI "/a.png"; a string that is not a valid URI makes the Uri constructor
            // throw.
            return new Image { Source = new BitmapImage(new Uri(path.Trim(), UriKind.RelativeOrAbsolute)) };
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            throw new NotSupportedException();
        }
    }
}
