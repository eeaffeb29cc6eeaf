using System;
using System.Globalization;
using System.Linq;
using System.Windows;
using System.Windows.Data;

namespace GALRARIX.Workflow.Presentation.Activities.Converters
{
    /// <summary>
    /// Multi value converter Object to visibillity.
    /// </summary>
    public class ObjectToVisibilityMultiValueConverter : IMultiValueConverter
    {
        /// <summary>
        /// Converts from Object values to multiple Visibility value.
        /// </summary>
        /// <param name="values">
        /// The value.
        /// </param>
        /// <param name="targetType">
        /// The target type.
        /// </param>
        /// <param name="parameter">
        /// The parameter.
        /// </param>
        /// <param name="culture">
        /// The culture.
        /// </param>
        /// <returns>
        /// Visible or Collapsed.
        /// </returns>
        public object Convert(object[] values, Type targetType, object parameter, CultureInfo culture)
        {
            //// if any of the values are false, then we collapse since this is an and operator
            bool isAnyFalse = values.OfType<bool>().Any(b => !b);
            // WPF passes UnsetValue for a binding that has not resolved, so such a value hides the
            // element as well.
            bool isAnyUnSetValue = values.Any(o => o == DependencyProperty.UnsetValue);
            bool isAnyNull = values.Any(o => o == null);
            // Works as a logical AND: visible only when no value is false, null or unset. An empty
            // array gives Visible. Non-bool values that are not null count as true.
            return (isAnyFalse || isAnyNull || isAnyUnSetValue) ? Visibility.Collapsed : Visibility.Visible;
        }

        /// <summary>
        /// Is not supported.
        /// </summary>
        /// <param name="value">
        /// The value.
        /// </param>
        /// <param name="targetTypes">
        /// The target types.
        /// </param>
        /// <param name="parameter">
        /// The parameter.
        /// </param>
        /// <param name="culture">
        /// The culture.
        /// </param>
        /// <returns>
        /// Nothing
        /// </returns>
        /// <exception cref="NotImplementedException">
        /// Not supported
        /// </exception>
        public object[] ConvertBack(object value, Type[] targetTypes, object parameter, CultureInfo culture)
        {
            throw new NotImplementedException();
        }
    }
}
