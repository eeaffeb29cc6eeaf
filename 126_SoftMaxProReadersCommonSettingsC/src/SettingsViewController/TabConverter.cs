using System;
using System.Collections.ObjectModel;
using System.Globalization;
using System.Windows.Controls;
using System.Windows.Data;
using SoftMaxPro.Readers.SettingsModel;

namespace SoftMaxPro.Readers.CommonSettingsComponents.SettingsViewController
{
    /// <summary>Class TabConverter</summary>
    public class TabConverter : IValueConverter
    {
        /// <summary>
        /// Converts a set of setting classes into tab items.
        /// </summary>
        /// <param name="value">Collection of setting tab value.</param>
        /// <param name="targetType">Setting tab type.</param>
        /// <param name="parameter">UI parameter.</param>
        /// <param name="culture">Current operation culture.</param>
        /// <returns>Observable collection of tab items.</returns>
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            // Only a Collection<IDisplayableSetting> or a subclass of it, such as an
            // ObservableCollection of the same element type, is converted. A List or any other
            // type falls through to null.
            if (value is Collection<IDisplayableSetting> settings)
            {
                // A new collection is built on every conversion, so tabs are not reused, and their
                // order follows the settings order.
                ObservableCollection<TabItem> tabItems = new ObservableCollection<TabItem>();
                foreach (IDisplayableSetting setting in settings)
                {
                    // Tag carries the setting's UI class type, so the consumer can create the tab
                    // content from it.
                    tabItems.Add(new TabItem()
                    {
                        Header = setting.DisplayName,
                        Tag = setting.GetUIClassType(),
                    });
                }
                return tabItems;
            }
            // Returning null clears the bound tabs instead of throwing.
            return null;
        }

        /// <summary>
        /// Converting tab items back into setting classes is not supported.
        /// </summary>
        /// <param name="value">Collection of setting tab value.</param>
        /// <param name="targetType">Setting tab type.</param>
        /// <param name="parameter">UI parameter.</param>
        /// <param name="culture">Current operation culture.</param>
        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            // The binding is one-way, so edits to the tabs never flow back into the settings.
            throw new NotSupportedException();
        }
    }
}
