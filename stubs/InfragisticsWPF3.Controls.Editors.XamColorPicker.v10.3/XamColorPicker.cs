// Stands in for the colour picker of the outside Infragistics WPF library (Infragistics.Controls.Editors
// in InfragisticsWPF3.Controls.Editors.XamColorPicker.v10.3), which is not served here. The picker is a
// plain Control that holds its list of colour palettes and the palette it currently shows.
using System.Collections.ObjectModel;
using System.Windows.Controls;
using System.Windows.Markup;
using System.Windows.Media;

[assembly: XmlnsDefinition("http://schemas.infragistics.com/xaml", "Infragistics.Controls.Editors")]

namespace Infragistics.Controls.Editors
{
    public class ColorPalette
    {
        public ObservableCollection<Color> Colors { get; } = new ObservableCollection<Color>();
    }

    public class XamColorPicker : Control
    {
        public ObservableCollection<ColorPalette> ColorPalettes { get; } = new ObservableCollection<ColorPalette>();

        public ColorPalette CurrentPalette { get; set; }
    }
}
