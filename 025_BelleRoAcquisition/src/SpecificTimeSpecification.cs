/*
 * Fires at exactly one time step: IsTriggeredAt passes the location's time step to the base check
 * of the stored position and trigger step.
 */
using BelleRo.Globals;
using BelleRo.Utilities.BaseTypes;

namespace BelleRo.Acquisition
{
    class SpecificTimeSpecification
        : SpecificDimensionSpecification
    {
        public SpecificTimeSpecification(AcquisitionActionTriggerStep step, int position)
            : base(step, position)
        {
        }

        public override bool IsTriggeredAt(
            AcquisitionActionTriggerStep triggerStep,
            PlaneLocation location)
        {
            return PositionAndTriggerMatch(triggerStep, location.TimeStep);
        }
    }
}
