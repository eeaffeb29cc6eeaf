/*
 * Fires on a repeating run of channel steps: the location's channel step goes to the base check,
 * which also requires the trigger step to match and uses the stored first position and interval.
 */
using BelleRo.Globals;
using BelleRo.Utilities.BaseTypes;

namespace BelleRo.Acquisition
{
    class RepeatingChannelSpecification
        : RepeatingDimensionSpecification
    {
        public RepeatingChannelSpecification(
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
            return PositionAndTriggerMatch(triggerStep, location.ChannelStep);
        }
    }
}
