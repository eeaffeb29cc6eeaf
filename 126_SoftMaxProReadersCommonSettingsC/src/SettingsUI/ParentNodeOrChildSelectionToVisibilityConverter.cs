using System;
using System.Globalization;
using System.Windows;
using System.Windows.Data;
using GALRARIX.Utilities;

namespace SoftMaxPro.Readers.CommonSettingsComponents.SettingsUI
{
    /// <summary>
    /// ParentNodeOrChildSelectionToVisibilityConverter Converter is used to provide the visibility properties
    /// for a panel
    /// </summary>
    public class ParentNodeOrChildSelectionToVisibilityConverter : IMultiValueConverter
    {
        /// <summary>
        /// This function is used to provide the visibility for the panel.
        /// </summary>
        /// <param name="values">values array.</param>
        /// <param name="targetType">target type.</param>
        /// <param name="parameter">parameter can be passed for the converter, this function do not use parameter passing.
        /// </param>
        /// <param name="culture">specific culture information reference just for the default value </param>
        /// <returns> Returns Visibility based on the parent value and the child selection.
        /// </returns>
        public object Convert(object[] values, Type targetType, object parameter, CultureInfo culture)
        {
            // Fewer than two bound values hides the panel instead of throwing on a missing index.
            if (values == null || values.Length < 2)
            {
                return Visibility.Collapsed;
            }

            // The parent counts as selected whenever it holds any value other than null or
            // UnsetValue, whatever that value is.
            var parentSelectedValue = values[0] != null && values[0] != DependencyProperty.UnsetValue;
            // A child value that is not a bool counts as not selected.
            var isChildSelected = values[1] != null && values[1] is bool ? (bool)values[1] : false;
           
            // Visible if either input is set; for example parent null and child true gives
            // Visible, and both unset gives Collapsed.
            if (isChildSelected || parentSelectedValue)
            {
                return Visibility.Visible;
            }
            else
            {
                return Visibility.Collapsed;
            }
        }
       /// <summary>
       /// ConvertBack is not supported.
       /// </summary>
       /// <param name="value"> dependency object</param>
       /// <param name="targetTypes"> target type array</param>
       /// <param name="parameter">parameter</param>
       /// <param name="culture">culture information</param>
       /// <returns>Does not return.</returns>
        public object[] ConvertBack(object value, Type[] targetTypes, object parameter, CultureInfo culture)
        {
            throw new NotSupportedException();
        }

    }
}
