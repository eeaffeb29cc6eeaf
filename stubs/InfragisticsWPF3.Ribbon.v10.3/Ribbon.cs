// Stands in for the ribbon of the outside Infragistics WPF library (Infragistics.Windows.Ribbon in
// InfragisticsWPF3.Ribbon.v10.3), which is not served here. The ribbon window is a plain Window,
// its content host a ContentControl that shows the content below the ribbon, the ribbon an empty
// Control that only remembers whether it is minimized, a button tool a plain Button that keeps
// its caption and large image, a screen tip a plain ToolTip, a ribbon group a plain ItemsControl
// with the tool sizing property, and a tool wrap panel a plain WrapPanel.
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

    public class XamRibbon : Control
    {
        public bool IsMinimized { get; set; }
    }

    public class RibbonWindowContentHost : ContentControl
    {
        public XamRibbon Ribbon { get; set; }
    }

    public class ButtonTool : Button
    {
        public string Caption { get; set; }

        public ImageSource LargeImage { get; set; }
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
    }

    public class ToolHorizontalWrapPanel : WrapPanel
    {
    }
}
