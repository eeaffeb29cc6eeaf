/*
 * Describes a toolbox element by its icon, name, tooltip and enabled state.
 */
using System.Windows.Media;

namespace AcquisitionPlanLib
{
    public interface IAcquisitionPlanElement
    {
        ImageSource Icon { get; set; }
        string Name { get; }
        string Tooltip { get; }
        bool IsEnabled { get; }
    }
}
