using Infragistics.Windows.Ribbon;

namespace SoftMaxProApp.Ribbon
{
    /// <summary>
    /// Ribbon group of the GxP statements; its tools are bound to the main window's GxP commands.
    /// </summary>
    public class GxPStatementsGroup : RibbonGroup
    {
    }
}
