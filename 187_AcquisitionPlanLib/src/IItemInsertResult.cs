/*
 * Returned by the plan manager's InsertElement, it gives the resulting steps and the picker
 * arguments, each paired with a boolean query.
 */
using System.Collections.Generic;

namespace AcquisitionPlanLib
{
    public interface IItemInsertResult
    {
        IEnumerable<IAcquisitionPlanStep> GetResultingSteps();
        bool IsAnyStepsCreated();
        IFloatingElementPickerArgs GetElementPickerArgs();
        bool IsAnyElementsToBePicked();
    }
}
