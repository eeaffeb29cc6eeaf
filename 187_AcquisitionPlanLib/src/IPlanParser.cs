/*
 * Reads defined plans, by name or all at once, as step-create arguments or plan event arguments,
 * lists plan names, checks a sequence of names, and matches data-set step rows at a position in an
 * existing plan.
 */
using System.Collections.Generic;

namespace AcquisitionPlanLib
{
    public interface IPlanParser
    {
        IEnumerable<AcquisitionPlanDataSet.StepsRow> GetMatchingElementsAt(IEnumerable<string> planToMatch, int positionInPlan, IEnumerable<IAcquisitionPlanStep> existingPlan);
        IEnumerable<AcquisitionPlanStepCreateArgs> GetAllItemsInPlan(string planName);
        IEnumerable<CreateAcquisitionPlanEventArgs> GetAllPlans(string planName);
        IEnumerable<CreateAcquisitionPlanEventArgs> GetAllPlans();
        IEnumerable<string> GetAllPlanNames();
        bool IsPlanValid(IEnumerable<string> listOfNames);
    }
}
