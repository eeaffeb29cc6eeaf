// Stands in for the dock manager of the outside Infragistics WPF library (Infragistics.Windows.DockManager
// in InfragisticsWPF3.DockManager.v10.3), which is not served here. The dock manager is a plain
// ContentControl that reports the pane that gets keyboard focus, a split pane a plain ItemsControl, a tab
// group pane a plain TabControl and a content pane a plain HeaderedContentControl that is active while it
// holds the keyboard focus and is activated by selecting and focusing it. A pane's Close command
// raises Closing, and unless a handler cancels it, takes the pane out of its group and raises Closed.
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Markup;
using Infragistics.Windows.DockManager.Events;

[assembly: XmlnsDefinition("http://infragistics.com/DockManager", "Infragistics.Windows.DockManager")]

namespace Infragistics.Windows.DockManager
{
    public class XamDockManager : ContentControl
    {
        private ContentPane _activePane;

        public event RoutedPropertyChangedEventHandler<ContentPane> ActivePaneChanged;

        protected override void OnGotKeyboardFocus(KeyboardFocusChangedEventArgs e)
        {
            base.OnGotKeyboardFocus(e);
            var element = e.NewFocus as DependencyObject;
            while (element != null && !(element is ContentPane))
            {
                element = LogicalTreeHelper.GetParent(element) ?? System.Windows.Media.VisualTreeHelper.GetParent(element);
            }
            var pane = element as ContentPane;
            if (pane != null && pane != _activePane)
            {
                var oldPane = _activePane;
                _activePane = pane;
                ActivePaneChanged?.Invoke(this, new RoutedPropertyChangedEventArgs<ContentPane>(oldPane, pane));
            }
        }
    }

    public class SplitPane : ItemsControl
    {
    }

    public class TabGroupPane : TabControl
    {
    }

    public static class ContentPaneCommands
    {
        public static readonly RoutedCommand Close = new RoutedCommand("Close", typeof(ContentPaneCommands));
    }

    public class ContentPane : HeaderedContentControl
    {
        public static readonly DependencyProperty ImageProperty =
            DependencyProperty.Register("Image", typeof(System.Windows.Media.ImageSource), typeof(ContentPane));

        public System.Windows.Media.ImageSource Image
        {
            get { return (System.Windows.Media.ImageSource)GetValue(ImageProperty); }
            set { SetValue(ImageProperty, value); }
        }

        public bool IsActivePane
        {
            get { return IsKeyboardFocusWithin; }
        }

        public bool IsActiveDocument
        {
            get { return IsKeyboardFocusWithin; }
        }

        public void Activate()
        {
            var group = Parent as System.Windows.Controls.Primitives.Selector;
            if (group != null)
            {
                group.SelectedItem = this;
            }
            Focus();
        }
        public event EventHandler<PaneClosingEventArgs> Closing;

        public event EventHandler<PaneClosedEventArgs> Closed;

        public event EventHandler<PaneOptionsMenuOpeningEventArgs> OptionsMenuOpening;

        public void ExecuteCommand(RoutedCommand command)
        {
            if (command != ContentPaneCommands.Close)
            {
                return;
            }
            var closing = new PaneClosingEventArgs { Source = this };
            Closing?.Invoke(this, closing);
            if (closing.Cancel)
            {
                return;
            }
            var group = Parent as ItemsControl;
            if (group != null)
            {
                group.Items.Remove(this);
            }
            OnClosed(new PaneClosedEventArgs { Source = this });
        }

        protected virtual void OnClosed(PaneClosedEventArgs args)
        {
            Closed?.Invoke(this, args);
        }
    }
}

namespace Infragistics.Windows.DockManager.Events
{
    public class PaneClosingEventArgs : RoutedEventArgs
    {
        public bool Cancel { get; set; }
    }

    public class PaneClosedEventArgs : RoutedEventArgs
    {
    }

    public class PaneOptionsMenuOpeningEventArgs : RoutedEventArgs
    {
        public ItemCollection Items { get; set; }
    }
}
