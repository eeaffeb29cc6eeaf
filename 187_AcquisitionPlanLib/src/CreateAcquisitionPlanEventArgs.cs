using System;
using System.Collections.Generic;

namespace AcquisitionPlanLib
{
    /// <summary>
    ///     A individual create event to create a acquisition plan.
    /// </summary>
    public class CreateAcquisitionPlanEventArgs : EventArgs
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="CreateAcquisitionPlanEventArgs"/> class.
        /// It contains the plan name and plan steps.
        /// </summary>
        /// <param name="planName">Name of the plan.</param>
        /// <param name="steps">List with plan steps.</param>
        public CreateAcquisitionPlanEventArgs(string planName, IEnumerable<AcquisitionPlanStepCreateArgs> steps)
        {
            // Steps is kept by reference and not copied; a lazy sequence is enumerated again on
            // each read.
            PlanName = planName;
            Steps = steps;
        }

        /// <summary>
        /// Gets the name of the plan.
        /// </summary>
        public string PlanName { get; private set; }

        /// <summary>
        /// Gets the steps.
        /// </summary>
        public IEnumerable<AcquisitionPlanStepCreateArgs> Steps { get; private set; }
    }
}
