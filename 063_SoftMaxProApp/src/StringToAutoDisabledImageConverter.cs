/*
 * Turns a string path or URI into an AutoDisabledImage for the quick access toolbar, loading it as
 * a BitmapImage that becomes the control's source; conversion works in one direction only.
 */
using System;
using System.Windows.Data;
using System.Windows.Media.Imaging;
using System.Globalization;
using Infragistics.Windows.Controls;
using System.Windows;

namespace SoftMaxProApp
{
    // To manage attached images to QAT and to manage the Enabled/Disabled state of the image.
    // Subsumed IconConverter logic
    [ValueConversion(typeof(string), typeof(AutoDisabledImage))]
    public class StringToAutoDisabledImageConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            // The string may be relative or absolute; a null value throws here because ToString is
            // called on it.
            BitmapImage image_bitmap = new BitmapImage(new Uri(value.ToString(),UriKind.RelativeOrAbsolute));
            AutoDisabledImage image = new AutoDisabledImage()
            {
                Source = image_bitmap
            }; 
            return image;
        }

        public object ConvertBack(object value, Type targetType,
            object parameter, CultureInfo culture)
        {
            throw new NotSupportedException();
        }
    }
}
