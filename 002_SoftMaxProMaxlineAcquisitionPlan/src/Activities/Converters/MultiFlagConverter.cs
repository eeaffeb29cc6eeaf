using System;
using System.Linq;
using System.Windows;

namespace SoftMaxPro.MaxlineAcquisitionPlanManager.Activities.Converters
{
    /// <summary>
    /// Use to flag IsEnabled as false on Avalon elements if any N bindings passed to this converter
    /// are false.
    /// </summary>
    public class MultiFlagConverter : System.Windows.Data.IMultiValueConverter
    {
        /// <summary>
        /// True only when every value is non-null and set, and no bool is false. Non-bool values
        /// count as true, so (true, "x") gives true and (true, null) gives false.
        /// </summary>
        public object Convert(object[] values, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            var hasFalseBooleanValue = values.OfType<bool>().Any(b => !b);
            var hasUnsetValue = values.Any(o => o == DependencyProperty.UnsetValue);
            var hasNullValue = values.Any(o => o == null);

            return !(hasFalseBooleanValue || hasNullValue || hasUnsetValue);
        }

        public object[] ConvertBack(object value, Type[] targetTypes, object parameter, System.Globalization.CultureInfo culture)
        {
            throw new NotSupportedException();
        }
    }
}
