using System;
using System.Windows;
using System.Windows.Data;
using System.Globalization;

namespace SoftMaxPro.Readers.SettingsUI
{
    /// <summary>
    /// Implements IMultivalueConverter for converting bool inputs to visibility.
    /// Note: This is non-standard converter which takes 2 booleans
    /// and converter implementation returns Visibility.Visible if any one of them is true
    /// and Visibility.Collapsed otherwise.
    /// This is implemented as IMultivalueConverter purely to solve specific need from TubePatternSettingsDynamicTabUI
    /// where Automix tab is part of both TUBE-SETTING and DYNAMIC-TAB.
    /// The Value[0] corresponds to TUBE-SETTING which would be set to dependency property in case of TUBE-SETTING scenario, else it would be DependencyProperty.UnSetValue
    /// The Value[1] corresponds to live binding with tab node isSelected, which would be true for DYNAMIC-TAB scenario and false otherwise
    /// As soon as 1 condition is satisfied, we immediately return from the checks 
    /// </summary>
    public class ParentNodeOrChildSelectionToVisibilityConverter : IMultiValueConverter
    {
        /// <summary>
        /// Convert method which take 2 boolean inputs, and returns visibility
        /// Note: This converter will return Visibility.Visible
        /// 1. if Value[0] is not null and not DependencyProperty.UnSetValue
        ///         i.e. Mostly in XAML Tubepattern search animation usage where automix is part of TubeSettingsUI
        /// or
        /// 2. If Value[1] is true
        ///         i.e. Generic DynamicSettingsUI implementation where user selects Automix and the tab node has IsSelected true 
        /// </summary>
        public object Convert(object[] values, Type targetType, object parameter, CultureInfo culture)
        {
            // Fewer than two inputs means the binding is not fully set up, so the element stays
            // hidden rather than throwing on the index below.
            if (values == null || values.Length < 2)
                return Visibility.Collapsed;

            // First check whether Values[0] is not null and not DependencyProperty.UnSetValue
            // This check is to avoid using any new dependencyProperty, and impliment very edge case condition :
            // in Tubepattern where automix is also used on TubeSettingsUI as well which is not a dynamic settings tab.
            // This is not a clean solution but we had to do this to meet the release deadlines
            bool mergeTubeSettingsUI = (values[0] != null && values[0] != DependencyProperty.UnsetValue);

            // A non-bool value, for example a null or UnsetValue while the tab binding resolves,
            // counts as false rather than failing the cast.
            bool shouldDynamicTabVisible = (values[1] != null && values[1] is bool) ? (bool)values[1] : false;
            // Either condition alone is enough to show the element, so a bound value in values[0]
            // keeps it visible even when values[1] is false.
            return (mergeTubeSettingsUI || shouldDynamicTabVisible) ? Visibility.Visible : Visibility.Collapsed;
        }

        /// <summary>
        /// ConvertBack is not supported by this converter.
        /// </summary>
        public object[] ConvertBack(object value, Type[] targetTypes, object parameter, CultureInfo culture)
        {
            // Only one-way bindings are supported; a TwoWay or OneWayToSource binding on this
            // converter throws here.
            throw new NotSupportedException();
        }
    }
}
