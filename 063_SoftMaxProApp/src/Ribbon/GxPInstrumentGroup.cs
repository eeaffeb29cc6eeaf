using Infragistics.Windows.Ribbon;

namespace SoftMaxProApp.Ribbon
{
    /// <summary>
    /// Ribbon group of the GxP instrument lock; its tools are bound to the main window's GxP commands.
    /// </summary>
    public class GxPInstrumentGroup : RibbonGroup
    {
    }
}
