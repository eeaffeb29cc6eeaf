using System.Activities;
using System.Activities.Presentation.Validation;
using SoftMaxPro.MaxlineAcquisitionPlanManager.Activities.Shake;
using SoftMaxPro.MaxlineAcquisitionPlanManager.Activities.Validation;
using SoftMaxPro.MaxlineAcquisitionPlanManager.AcquisitionPlanElements;

namespace SoftMaxPro.MaxlineAcquisitionPlanManager.Activities.Root
{
    /// <summary>
    ///     Maxline Activity has child validation states and methods to use in the validation and
    ///     displaying of those states.
    /// </summary>
    public abstract class MaxlineActivityWithChild : NativeActivity
    {
        /// <summary>
        /// Written by the designer through OneWayToSource bindings and read during placement
        /// validation. Anything other than Valid fails that validation, with ChildValidationMessage
        /// as the message.
        /// </summary>
        public ValidationState ChildValidationState { get; set; }

        public string ChildValidationMessage { get; set; }
    }
}
