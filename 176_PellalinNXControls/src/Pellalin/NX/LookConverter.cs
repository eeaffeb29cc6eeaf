namespace Pellalin.NX
{
    using System;
    using System.Globalization;
    using System.Windows;
    using System.Windows.Data;
    using System.Windows.Markup;

    /// <summary>
    /// Shows what a value looks like as a flag: true for true, false for false, and otherwise
    /// whether there is a value at all. Gives Visible/Collapsed to a Visibility target.
    /// </summary>
    public class LookConverter : MarkupExtension, IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            bool look = value is bool ? (bool)value : value != null;
            if (targetType == typeof(Visibility))
            {
                return look ? Visibility.Visible : Visibility.Collapsed;
            }

            return look;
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
