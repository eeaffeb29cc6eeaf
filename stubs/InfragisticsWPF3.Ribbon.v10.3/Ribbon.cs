// Stands in for the ribbon of the outside Infragistics WPF library (Infragistics.Windows.Ribbon in
// InfragisticsWPF3.Ribbon.v10.3), which is not served here. The ribbon window is a plain Window,
// its content host a ContentControl that shows the content below the ribbon, the ribbon an empty
// Control that only remembers whether it is minimized and holds its tabs, application menu and quick
// access toolbar, a button tool a plain Button that keeps its caption and images, a screen tip a plain ToolTip, a ribbon group a plain ItemsControl
// with the tool sizing property, and a tool wrap panel a plain WrapPanel.
using System.Collections.ObjectModel;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Markup;
using System.Windows.Media;

[assembly: XmlnsDefinition("http://infragistics.com/Ribbon", "Infragistics.Windows.Ribbon")]

namespace Infragistics.Windows.Ribbon
{
    public class XamRibbonWindow : Window
    {
    }

    [ContentProperty("Tabs")]
    public class XamRibbon : Control
    {
        public bool IsMinimized { get; set; }

        public ObservableCollection<RibbonTabItem> Tabs { get; } = new ObservableCollection<RibbonTabItem>();

        public ApplicationMenu ApplicationMenu { get; set; }

        public QuickAccessToolbar QuickAccessToolbar { get; set; } = new QuickAccessToolbar();
    }

    public class RibbonWindowContentHost : ContentControl
    {
        public XamRibbon Ribbon { get; set; }
    }

    public class ButtonTool : Button
    {
        public static readonly DependencyProperty LargeImageProperty =
            DependencyProperty.Register("LargeImage", typeof(ImageSource), typeof(ButtonTool));

        public static readonly DependencyProperty SmallImageProperty =
            DependencyProperty.Register("SmallImage", typeof(ImageSource), typeof(ButtonTool));

        public static readonly DependencyProperty CaptionProperty =
            DependencyProperty.Register("Caption", typeof(string), typeof(ButtonTool));

        public string Caption
        {
            get { return (string)GetValue(CaptionProperty); }
            set { SetValue(CaptionProperty, value); }
        }

        public string Id { get; set; }

        public ImageSource LargeImage
        {
            get { return (ImageSource)GetValue(LargeImageProperty); }
            set { SetValue(LargeImageProperty, value); }
        }

        public ImageSource SmallImage
        {
            get { return (ImageSource)GetValue(SmallImageProperty); }
            set { SetValue(SmallImageProperty, value); }
        }
    }

    public class XamRibbonScreenTip : ToolTip
    {
        public object Header { get; set; }

        public Visibility FooterSeparatorVisibility { get; set; }
    }

    public enum RibbonToolSizingMode
    {
        ImageOnly,
        ImageAndTextNormal,
        ImageAndTextLarge
    }

    public class RibbonGroup : ItemsControl
    {
        public static readonly DependencyProperty MaximumSizeProperty =
            DependencyProperty.RegisterAttached("MaximumSize", typeof(RibbonToolSizingMode), typeof(RibbonGroup),
                new PropertyMetadata(RibbonToolSizingMode.ImageAndTextLarge));

        public static readonly DependencyProperty MinimumSizeProperty =
            DependencyProperty.RegisterAttached("MinimumSize", typeof(RibbonToolSizingMode), typeof(RibbonGroup),
                new PropertyMetadata(RibbonToolSizingMode.ImageOnly));

        public string Caption { get; set; }
    }

    public class ToolHorizontalWrapPanel : WrapPanel
    {
        public int MinRows { get; set; }

        public int MaxRows { get; set; }
    }
}
