/*
 * Supplies a floating picker with its candidate steps and a title, plus per-step foreground text
 * and three icons: one major icon and a minor foreground and background pair.
 */
using System.Collections.Generic;
using System.Windows.Media;

namespace AcquisitionPlanLib
{
    public interface IFloatingElementPickerArgs
    {
        IEnumerable<IAcquisitionPlanStep> GetElements();
        string SelectionTitle();
        string ForegroundText(IAcquisitionPlanStep element);
        ImageSource GetMajorIcon(IAcquisitionPlanStep element);
        ImageSource GetMinorIconForeground(IAcquisitionPlanStep element);
        ImageSource GetMinorIconBackground(IAcquisitionPlanStep element);
    }

}
