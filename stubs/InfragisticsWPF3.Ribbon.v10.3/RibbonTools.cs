// Stands in for more of the ribbon of the outside Infragistics WPF library (Infragistics.Windows.Ribbon
// in InfragisticsWPF3.Ribbon.v10.3), which is not served here: a tab item is a plain TabItem that shows
// its ribbon groups side by side, a toggle tool a plain ToggleButton, a separator tool a plain
// Separator, a button group and the quick access toolbar plain ItemsControls, the application menu a
// plain ItemsControl with its list of recent items, and the vertical tool panel a vertical WrapPanel.
using System.Collections.ObjectModel;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Markup;
using System.Windows.Media;

namespace Infragistics.Windows.Ribbon
{
    [ContentProperty("RibbonGroups")]
    public class RibbonTabItem : TabItem
    {
        public RibbonTabItem()
        {
            var groups = new ItemsControl { ItemsSource = RibbonGroups };
            groups.ItemsPanel = new ItemsPanelTemplate(new FrameworkElementFactory(typeof(StackPanel)) { });
            groups.ItemsPanel.VisualTree.SetValue(StackPanel.OrientationProperty, Orientation.Horizontal);
            Content = groups;
        }

        public ObservableCollection<RibbonGroup> RibbonGroups { get; } = new ObservableCollection<RibbonGroup>();
    }

    public class ToggleButtonTool : ToggleButton
    {
        public string Caption { get; set; }

        public ImageSource LargeImage { get; set; }

        public ImageSource SmallImage { get; set; }
    }

    public class SeparatorTool : Separator
    {
    }

    public class ButtonGroup : ItemsControl
    {
    }

    public class QuickAccessToolbar : ItemsControl
    {
    }

    public class ApplicationMenu : ItemsControl
    {
        public ObservableCollection<object> RecentItems { get; } = new ObservableCollection<object>();
    }

    public class ToolVerticalWrapPanel : WrapPanel
    {
        public ToolVerticalWrapPanel()
        {
            Orientation = Orientation.Vertical;
        }
    }
}
