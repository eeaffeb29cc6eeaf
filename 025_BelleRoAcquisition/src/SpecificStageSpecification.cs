/*
 * Fires at exactly one stage step: IsTriggeredAt passes the location's stage step to the base
 * check of the stored position and trigger step.
 */
using BelleRo.Globals;
using BelleRo.Utilities.BaseTypes;

namespace BelleRo.Acquisition
{
    class SpecificStageSpecification
        : SpecificDimensionSpecification
    {
        public SpecificStageSpecification(AcquisitionActionTriggerStep step, int position)
            : base(step, position)
        {
        }

        public override bool IsTriggeredAt(
            AcquisitionActionTriggerStep triggerStep,
            PlaneLocation location)
        {
            return PositionAndTriggerMatch(triggerStep, location.StageStep);
        }
    }
}
