/*
 * Fires at exactly one channel step: IsTriggeredAt passes the location's channel step to the base
 * check, which needs that step and the trigger step to equal the stored ones.
 */
using BelleRo.Globals;
using BelleRo.Utilities.BaseTypes;

namespace BelleRo.Acquisition
{
    class SpecificChannelSpecification
        : SpecificDimensionSpecification
    {
        public SpecificChannelSpecification(AcquisitionActionTriggerStep step, int position)
            : base(step, position)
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
