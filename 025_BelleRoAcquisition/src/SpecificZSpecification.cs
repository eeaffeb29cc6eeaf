/*
 * Fires at exactly one Z step: IsTriggeredAt passes the location's Z step to the base check of the
 * stored position and trigger step.
 */
using BelleRo.Globals;
using BelleRo.Utilities.BaseTypes;

namespace BelleRo.Acquisition
{
    class SpecificZSpecification
        : SpecificDimensionSpecification
    {
        public SpecificZSpecification(AcquisitionActionTriggerStep step, int position)
            : base(step, position)
        {
        }

        public override bool IsTriggeredAt(
            AcquisitionActionTriggerStep triggerStep,
            PlaneLocation location)
        {
            return PositionAndTriggerMatch(triggerStep, location.ZStep);
        }
    }
}
