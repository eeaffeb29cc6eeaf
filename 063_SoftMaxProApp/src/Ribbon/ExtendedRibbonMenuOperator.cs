/*
 * Turns plug-in menu descriptions into ribbon controls on a XamRibbon. Process walks each root
 * item into a new tab, each group into a RibbonGroup and each item into a tool. BuildMenuTool
 * picks the tool kind from the item's interface: toggle, status panel or plain button. Button and
 * toggle tools bind their text, tooltip and state to the menu item through DataContext. Plug-in
 * sizing values are translated into ribbon sizing modes.
 */
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using System.Windows.Media;
using Infragistics.Windows.Ribbon;
using GALRARIX.SoftMaxPro.CommonWpfLibrary.Converters;
using SoftMaxPro.ApplicationController;
using SoftMaxPro.Services.ApplicationMenu;
using EventHandler = System.EventHandler;

namespace SoftMaxProApp.Ribbon
{
    /// <summary>
    /// Holds the ribbon given at construction; each Process call adds more tabs to it and never
    /// removes any.
    /// </summary>
    sealed internal class ExtendedRibbonMenuOperator
    {
        #region Fields

        /// <summary>
        /// Target ribbon; every tab this class creates is inserted into its Tabs collection.
        /// </summary>
        private XamRibbon _xamRibbon;
        /// <summary>
        /// One converter instance is shared by every small and large icon binding this class
        /// builds.
        /// </summary>
        private readonly IValueConverter _iconToBitmapSourceConverter = new SoftMaxProApp.Converters.BitmapToBitmapSourceConverter();
        #endregion

        #region Constructors

        /// <summary>
        /// Initializes a new instance of the <see cref="ExtendedRibbonMenuOperator"/> class.
        /// </summary>
        /// <param name="xamRibbon">Xam Ribbon.</param>
        public ExtendedRibbonMenuOperator(XamRibbon xamRibbon)
        {
            _xamRibbon = xamRibbon;
        }

        /// <summary>
        /// Adds the extended Root menu items and its children menu items to the XamRibbon.
        /// </summary>
        /// <param name="extendedRootMenuItems"> Extended Root menu items.</param>
        public void Process(IEnumerable<IRootMenuItem> extendedRootMenuItems)
        {
            foreach (IRootMenuItem rootMenuItem in extendedRootMenuItems)
            {
                var ribbonTabItem = new RibbonTabItem {Header = rootMenuItem.Header};
                
                // New tabs go before the current last tab, e.g. with 3 tabs the new one lands at
                // index 2. Later extended tabs are inserted at the same spot, so each appears
                // after earlier extended tabs and before that last tab. An empty ribbon uses index
                // 0.
                var index = (_xamRibbon.Tabs.Count > 0) ? _xamRibbon.Tabs.Count - 1 : 0;
                _xamRibbon.Tabs.Insert(index, ribbonTabItem);

                foreach (IMenuGroup menuGroup in rootMenuItem.MenuGroups)
                {
                    var ribbonGroup = new RibbonGroup {Caption = menuGroup.Caption};
                    ribbonTabItem.RibbonGroups.Add(ribbonGroup);

                    foreach (var item in menuGroup.MenuItems)
                    {
                        // A separator is added to the group just before any item that asks for a
                        // divider.
                        if (item.PlaceDividerBeforeMe)
                        {
                            ribbonGroup.Items.Add(new SeparatorTool());
                        }

                        ribbonGroup.Items.Add(BuildMenuTool(item));
                    }
                }
            }
        }
        #endregion

        #region Private members

        /// <summary>
        /// Builds the menu tool.
        /// </summary>
        /// <param name="menuItem">The menu item.</param>
        /// <returns></returns>
        private FrameworkElement BuildMenuTool(IMenuItem menuItem)
        {
            // Toggle items are checked before status items; anything matching neither becomes a
            // plain button.
            if (menuItem is IRibbonToggleMenuItem)
            {
                return BuildToggleButtonTool((IRibbonToggleMenuItem)menuItem);
            }
            if (menuItem is IStatusMenuItem)
            {
                return BuildStatusTool((IStatusMenuItem)menuItem);
            }

            return BuildButtonTool(menuItem);
        }

        /// <summary>
        /// Builds the status tool.
        /// </summary>
        /// <param name="menuItem">The menu item.</param>
        /// <returns></returns>
        private FrameworkElement BuildStatusTool(IStatusMenuItem menuItem)
        {
            // A white bordered stack panel with one label per status item; it is display-only and
            // has no command.
            Border border = new Border();
            border.Margin = new Thickness(3);
            border.Background = new SolidColorBrush(Colors.White);
            StackPanel panel = new StackPanel();
            border.Child = panel;
            // Width scales with the longest expected message at 4 units per character, e.g.
            // MaxMessageLength 25 gives a minimum of 100.
            panel.MinWidth = (menuItem.MaxMessageLength * 4);

            foreach (IStatusItem statusItem in menuItem.StatusItems)
            {
                Label label = new Label();
                // Each label binds to its own status item, so Message and Color changes on that
                // item update only that label.
                label.DataContext = statusItem;

                label.SetBinding(Label.ContentProperty, "Message");

                // Color values become brushes before they reach Foreground.
                label.SetBinding(Label.ForegroundProperty, new Binding("Color")
                {
                    Converter = new ColorToBrushConverter()
                });

                panel.Children.Add(label);
            }

            return border;
        }

        /// <summary>
        /// Builds the button tool and init its Binding.
        /// </summary>
        /// <param name="menuItem">The menu item.</param>
        /// <returns></returns>
        private FrameworkElement BuildButtonTool(IMenuItem menuItem)
        {
            // The item's Execute command runs on click; content and tooltip bind through the
            // DataContext set at the end of this method.
            var buttonTool = new ButtonTool { Command = menuItem.Execute};
            
            buttonTool.SetBinding(ButtonTool.ContentProperty, "DisplayName");
            buttonTool.SetBinding(ButtonTool.ToolTipProperty, "ToolTip");

            // The icon binding is only created when an icon exists at build time; its explicit
            // Source ties it to the item regardless of DataContext.
            if (menuItem.Icon != null)
            {
                buttonTool.SetBinding(ButtonTool.SmallImageProperty, new Binding("Icon")
                {
                    Source = menuItem,
                    Converter = _iconToBitmapSourceConverter
                });
            }

            // if we have extended menu item
            var rebbonMenuItem = menuItem as IRibbonMenuItem;

            // Only items that also implement IRibbonMenuItem get size limits and a large image;
            // other items keep the ribbon defaults.
            if (rebbonMenuItem != null)
            {
                buttonTool.SetValue(RibbonGroup.MinimumSizeProperty, Converters(rebbonMenuItem.MinimumSize));
                buttonTool.SetValue(RibbonGroup.MaximumSizeProperty, Converters(rebbonMenuItem.MaximumSize));

                // As with the small icon, a large image binding is made only when LargeIcon is set
                // at build time.
                if (rebbonMenuItem.LargeIcon != null)
                {
                    buttonTool.SetBinding(ButtonTool.LargeImageProperty, new Binding("LargeIcon")
                    {
                        Source = menuItem,
                        Converter = _iconToBitmapSourceConverter
                    });
                }
            }

            // Set last; the Content and ToolTip bindings above resolve against this item.
            buttonTool.DataContext = menuItem;

            return buttonTool;
        }
        
        /// <summary>
        /// Like a button tool, but IsChecked is also bound and sizes are always applied.
        /// </summary>
        private FrameworkElement BuildToggleButtonTool(IRibbonToggleMenuItem asToggle)
        {
            var button = new ToggleButtonTool();

            button.Command = asToggle.Execute;
            button.SetBinding(ButtonTool.ContentProperty, "DisplayName");
            button.SetBinding(ButtonTool.ToolTipProperty, "ToolTip");
            button.SetBinding(ToggleButtonTool.IsCheckedProperty, "IsChecked");
            
            // Images are converted once and assigned, not bound, so a later icon change on the
            // item does not reach this tool.
            button.SmallImage = asToggle.Icon.ToBitmapSource();

            button.SetValue(RibbonGroup.MinimumSizeProperty, Converters(asToggle.MinimumSize));
            button.SetValue(RibbonGroup.MaximumSizeProperty, Converters(asToggle.MaximumSize));

            if (asToggle.LargeIcon != null)
            {
                button.LargeImage = asToggle.LargeIcon.ToBitmapSource();
            }

            // Binding source for DisplayName, ToolTip and IsChecked set above.
            button.DataContext = asToggle;

            return button;
        }

        /// <summary>
        /// Maps each plug-in sizing value to its ribbon mode; e.g. Standard becomes
        /// ImageAndTextNormal. Any value not listed throws.
        /// </summary>
        private RibbonToolSizingMode Converters(RibbonToolSizing size)
        {
            switch (size)
            {
                case RibbonToolSizing.Standard :  return RibbonToolSizingMode.ImageAndTextNormal;
                case RibbonToolSizing.ImageOnly :  return RibbonToolSizingMode.ImageOnly;
                // ImageAndTextNoMenus and ImageAndTextLarge both map to the large mode, just as
                // Standard and ImageAndTextNormal share the normal mode.
                case RibbonToolSizing.ImageAndTextNoMenus :  return RibbonToolSizingMode.ImageAndTextLarge;
                case RibbonToolSizing.ImageAndTextNormal :  return RibbonToolSizingMode.ImageAndTextNormal;
                case RibbonToolSizing.ImageAndTextLarge :  return RibbonToolSizingMode.ImageAndTextLarge;
                default : throw new ArgumentOutOfRangeException("size", size, null);

            }
        }
        #endregion
    }

}
