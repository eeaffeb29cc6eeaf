/*
 * Maps a number to a visibility for XAML bindings; ProvideValue returns the instance, so markup
 * can create the converter inline and set MinimumValue on it.
 */
namespace Pellalin.NX
{
    using System;
    using System.Globalization;
    using System.Windows;
    using System.Windows.Data;
    using System.Windows.Markup;

    /// <summary>
    /// Visible when the number is at least <see cref="MinimumValue"/>, else collapsed.
    /// </summary>
    public class GreaterOrEqualToVisibilityConverter : MarkupExtension, IValueConverter
    {
        public int MinimumValue { get; set; }

        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            return value != null && System.Convert.ToDouble(value, culture) >= MinimumValue
                ? Visibility.Visible
                : Visibility.Collapsed;
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            throw new NotSupportedException();
        }

        public override object ProvideValue(IServiceProvider serviceProvider)
        {
            return this;
        }
    }
}
