namespace BelleRo.Acquisition
{
    using BelleRo.Globals;
    using BelleRo.Utilities.BaseTypes;

    /// <summary>
    /// Defines an IActionSpecification for extecuting action based on the step specified. 
    /// The action is executed if the specified step occurs
    /// </summary>
    internal class TriggerSpecification : 
        IActionSpecification<AcquisitionActionTriggerStep, PlaneLocation>
    {
        /// <summary>
        /// Trigger step of the specification
        /// </summary>
        private readonly AcquisitionActionTriggerStep _triggerStep;

        /// <summary>
        /// Initializes a new instance of the TriggerSpecification class
        /// </summary>
        /// <param name="step">Trigger step of the specification</param>
        public TriggerSpecification(AcquisitionActionTriggerStep step)
        {
            // The step is fixed when the object is built; the specification matches only this
            // step.
            this._triggerStep = step;
        }

        #region IActionSpecification<AcquisitionActionTriggerStep,PlaneLocation> Members

        /// <summary>
        /// Is this specification satisfied (at time of trigger event)
        /// </summary>
        /// <param name="triggerStep">
        /// trigger point to test; the specification is satisfied when it equals the step it was created for
        /// </param>
        /// <param name="location">a PlaneLocation defining the current z, t, w and p positions</param>
        /// <returns>whether position is satisfied</returns>
        public bool IsTriggeredAt(AcquisitionActionTriggerStep triggerStep, PlaneLocation location)
        {
            // The location is ignored; only the trigger step decides whether the specification
            // matches.
            return _triggerStep == triggerStep;
        }
        #endregion
    }
}
