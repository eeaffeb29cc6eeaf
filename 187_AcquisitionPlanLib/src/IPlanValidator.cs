/*
 * Validates a whole step sequence and yields the create arguments for inserting an element at a
 * given position.
 */
using System.Collections.Generic;

namespace AcquisitionPlanLib
{
    public interface IPlanValidator
    {
        bool Validate(IEnumerable<IAcquisitionPlanStep> existingPlan);
        IEnumerable<AcquisitionPlanStepCreateArgs> GetMatchingArgs(IEnumerable<IAcquisitionPlanStep> existingPlan, IAcquisitionPlanElement elementToInsert, int insertAt);
    }
}
