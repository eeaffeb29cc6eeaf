using System.Collections.ObjectModel;
using System.Windows.Media;

namespace GALRARIX.PlateControl.WellControls.ViewModel
{
    /// <summary>
    /// The heat ramp that well-scan points and their legend are coloured with, from the lowest value
    /// (blue) to the highest (red).
    /// </summary>
    public static class SMPHeatColors
    {
        public static Collection<Color> GetSMPHeatColorList()
        {
            return new Collection<Color> { Colors.Blue, Colors.Cyan, Colors.Lime, Colors.Yellow, Colors.Red };
        }
    }
}
