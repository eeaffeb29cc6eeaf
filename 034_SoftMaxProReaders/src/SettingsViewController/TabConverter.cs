/*
 * Turns a collection of displayable settings into WPF tab items for binding, one tab per setting
 * in the same order, with the setting's display name as header and its GetUIClassType result as
 * tag.
 */
using System;
using System.Collections.ObjectModel;
using System.Globalization;
using System.Windows.Controls;
using System.Windows.Data;

namespace SoftMaxPro.Readers.SettingsViewController
{
    using SoftMaxPro.Readers.SettingsModel;

    /// <summary>
    /// Converts the Settings property into a collection of tabs. These will appear in the UI.
    /// </summary>
    public class TabConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            // Any other value, including null or a differently typed collection, fails this cast
            // and yields null.
            var displayableSettings = value as Collection<IDisplayableSetting>;

            if (displayableSettings != null)
            {
                var tabCollection = new ObservableCollection<TabItem>();

                foreach (var setting in displayableSettings)
                {
                    tabCollection.Add(new TabItem() { Header = setting.DisplayName, Tag = setting.GetUIClassType() });
                }

                return tabCollection;
            }

            return null;
        }

        /// <summary>
        /// Conversion runs one way only; writing a tab back to the source throws.
        /// </summary>
        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            throw new NotImplementedException();
        }
    }
}
