/*
 * Base for action specifications that fire once, at a single position along one dimension and on a
 * single trigger step. Each subclass chooses which step of a plane location it compares.
 */
using System;
using BelleRo.Globals;
using BelleRo.Utilities.BaseTypes;

namespace BelleRo.Acquisition
{
    abstract class SpecificDimensionSpecification
        : IActionSpecification<AcquisitionActionTriggerStep, PlaneLocation>
    {
        private readonly AcquisitionActionTriggerStep _triggerStep;
        private readonly int _position;

        public abstract bool IsTriggeredAt(
            AcquisitionActionTriggerStep triggerStep,
            PlaneLocation location);

        protected SpecificDimensionSpecification(AcquisitionActionTriggerStep step, int position)
        {
            // A negative position throws ArgumentOutOfRangeException before any field is set.
            if (position < 0)
            {
                throw new ArgumentOutOfRangeException("position");
            }
            _triggerStep = step;
            _position = position;
        }

        /// <summary>
        /// Virtual, so a subclass can change the rule; here the trigger step and the position must
        /// both be equal.
        /// </summary>
        protected virtual bool PositionAndTriggerMatch(
            AcquisitionActionTriggerStep triggerStep,
            int position)
        {
            return (triggerStep == _triggerStep && position == _position);
        }
    }
}
