using Infragistics.Windows.Ribbon;

namespace SoftMaxProApp.Ribbon
{
    /// <summary>
    /// Ribbon group of the GxP tools; its tools are bound to the main window's GxP commands.
    /// </summary>
    public class GxPRibbonTools : RibbonGroup
    {
    }
}
