/*
 * One-way WPF converter that turns a colour value into a solid brush.
 */
using System;
using System.Globalization;
using System.Windows.Data;
using System.Windows.Media;

namespace SoftMaxProApp
{
    /// <summary>
    /// Paints with the bound colour (a WPF or a GDI+ colour).
    /// </summary>
    public class ColorToBrushConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            if (value is System.Drawing.Color)
            {
                var color = (System.Drawing.Color)value;
                // The GDI+ channels are copied one by one, keeping alpha: A=128, R=255, G=0, B=0
                // gives a half-transparent red brush.
                return new SolidColorBrush(Color.FromArgb(color.A, color.R, color.G, color.B));
            }
            // Any other value, null included, gives null and so no brush.
            return value is Color ? new SolidColorBrush((Color)value) : null;
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            // Brushes are never turned back into colours.
            throw new NotSupportedException();
        }
    }
}
