/*
 * Fires on a repeating run of time steps: IsTriggeredAt hands the location's time step to the base
 * check of trigger step, first position and interval.
 */
using BelleRo.Globals;
using BelleRo.Utilities.BaseTypes;

namespace BelleRo.Acquisition
{
    class RepeatingTimeSpecification
        : RepeatingDimensionSpecification
    {
        public RepeatingTimeSpecification(
            AcquisitionActionTriggerStep step,
            int firstPosition,
            int positionInterval)
            : base(step, firstPosition, positionInterval)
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
