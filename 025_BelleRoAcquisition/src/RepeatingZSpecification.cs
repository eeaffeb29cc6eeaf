/*
 * Fires on a repeating run of Z steps: IsTriggeredAt hands the location's Z step to the base check
 * of trigger step, first position and interval.
 */
using BelleRo.Globals;
using BelleRo.Utilities.BaseTypes;

namespace BelleRo.Acquisition
{
    class RepeatingZSpecification :
        RepeatingDimensionSpecification
    {
        public RepeatingZSpecification(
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
            return PositionAndTriggerMatch(triggerStep, location.ZStep);
        }
    }
}
