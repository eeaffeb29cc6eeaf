// Stands in for the ribbon of the outside Infragistics WPF library (Infragistics.Windows.Ribbon in
// InfragisticsWPF3.Ribbon.v10.3), which is not served here. The ribbon window is a plain Window,
// its content host a ContentControl that shows the content below the ribbon, the ribbon an empty
// Control that only remembers whether it is minimized, a button tool a plain Button
// and a tool wrap panel a plain WrapPanel.
using System.Windows;
using System.Windows.Controls;
using System.Windows.Markup;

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
    }

    public class ToolHorizontalWrapPanel : WrapPanel
    {
    }
}
