using System.Windows;
using System.Windows.Controls;

namespace GALRARIX.SoftMaxPro.CommonWpfLibrary
{
    /// <summary>
    /// Utility class that contains methods to configure and initialise WPF menus.
    /// </summary>
    public static class MenuUtilities
    {
        /// <summary>
        /// Adding a sub menu under the current menu.
        /// </summary>
        /// <param name="menuName">Name of new menu</param>
        /// <param name="itemsControl">the current top level menu which will have the new sub menu menu item</param>
        /// <returns>the new menu sub menu</returns>
        public static MenuItem AddContextSubmenuItem(string menuName, ItemsControl itemsControl)
        {
            // Only Header is set on the new item. The caller wires commands and sub-items through
            // the returned MenuItem.
            MenuItem tempContextMenu = new MenuItem();

            // Name not set.
            // Tag not set.
            tempContextMenu.Header = menuName;
            // Header Template not set.
            // Icon not set.
            // ToolTip not set.
            // Command not set.
            // CommandTarget not set.
            // CommandParameter not set.
            // Resources not set.
            // bindings and data not set.
            // Styles not set.
            // other properties not set.

            itemsControl.Items.Add(tempContextMenu);
            // Returns the item that was added so the caller can nest further items under it.
            // itemsControl must not be null.
            return tempContextMenu;
        }

        /// <summary>
        /// Adding a new menu item under the current menu.
        /// </summary>
        /// <param name="menuName">Name of new menu</param>
        /// <param name="itemsControl">the current top level menu which will have the new sub menu menu item</param>
        /// <returns>the new menu sub menu</returns>
        public static MenuItem AddContextMenuItem(string menuName, ItemsControl itemsControl)
        {
            // Builds the item exactly as AddContextSubmenuItem does. The two methods differ only
            // in name.
            MenuItem tempContextMenu = new MenuItem();

            // Name not set.
            // Tag not set.
            tempContextMenu.Header = menuName;
            // Header Template not set.
            // Icon not set.
            // ToolTip not set.
            // Command not set.
            // CommandTarget not set.
            // CommandParameter not set.
            // Resources not set.
            // bindings and data not set.
            // Styles not set.
            // other properties not set.

            itemsControl.Items.Add(tempContextMenu);
            return tempContextMenu;
        }
    }
}
