// Stands in for Infragistics.Windows.Controls.AutoDisabledImage of the outside Infragistics WPF
// controls library (InfragisticsWPF3.v10.3), which is not served here: an image that greys itself
// out while disabled; here a plain WPF Image.
using System.Windows.Controls;
using System.Windows.Markup;

[assembly: XmlnsDefinition("http://infragistics.com/Windows", "Infragistics.Windows.Controls")]

namespace Infragistics.Windows.Controls
{
    public class AutoDisabledImage : Image
    {
    }
}
