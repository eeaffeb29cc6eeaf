/*
 * Converts a TreeViewItem into a left-only margin that grows with its nesting depth, indenting
 * Length units per level; any other value gives a zero margin, and converting back is unsupported.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;

namespace GALRARIX.LoadSaveDatabaseControl.Views
{
    public class LeftMarginMultiplierConverter : IValueConverter
    {
        public double Length { get; set; }

        public object Convert(object value, Type targetType, object parameter,
                              System.Globalization.CultureInfo culture)
        {
            var item = value as TreeViewItem;
            if (item == null)
                return new Thickness(0);
            // Example: Length 19 and depth 2 give a left margin of 38 and zero on the other sides.
            return new Thickness(Length*item.GetDepth(), 0.0, 0.0, 0.0);
        }

        public object ConvertBack(object value, Type targetType, object parameter,
                                  System.Globalization.CultureInfo culture)
        {
            throw new NotImplementedException();
        }
    }
}
