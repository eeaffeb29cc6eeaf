/*
 * Base for action specifications that fire on one trigger step at a first position and at every
 * interval-th position after it, along one dimension. Each subclass chooses which step of a plane
 * location it passes to PositionAndTriggerMatch.
 */
using System;
using BelleRo.Globals;
using BelleRo.Utilities.BaseTypes;

namespace BelleRo.Acquisition
{
    abstract class RepeatingDimensionSpecification
        : IActionSpecification<AcquisitionActionTriggerStep, PlaneLocation>
    {
        private readonly AcquisitionActionTriggerStep _triggerStep;
        private readonly int _firstPosition;
        private readonly int _positionInterval;

        public abstract bool IsTriggeredAt(
            AcquisitionActionTriggerStep triggerStep,
            PlaneLocation location);

        protected RepeatingDimensionSpecification(
            AcquisitionActionTriggerStep step,
            int firstPosition,
            int positionInterval)
        {
            // The interval must be at least 1 because it is the modulus below, and the first
            // position must not be negative.
            if (positionInterval < 1)
            {
                throw new ArgumentOutOfRangeException("positionInterval");
            }
            if (firstPosition < 0)
            {
                throw new ArgumentOutOfRangeException("firstPosition");
            }
            _triggerStep = step;
            _firstPosition = firstPosition;
            _positionInterval = positionInterval;
        }

        protected bool PositionAndTriggerMatch(
            AcquisitionActionTriggerStep triggerStep,
            int position)
        {
            // Example: with first 2 and interval 3, positions 2, 5 and 8 match but 3 does not;
            // positions below the first never match.
            return (triggerStep == _triggerStep && (position == _firstPosition
                || (position > _firstPosition &&
                     (position - _firstPosition) % _positionInterval == 0)));
        }
    }
}
