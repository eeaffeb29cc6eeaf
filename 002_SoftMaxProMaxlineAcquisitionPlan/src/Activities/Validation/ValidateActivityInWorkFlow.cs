using System;
using System.Activities;
using System.Activities.Presentation.Validation;
using System.Activities.Statements;
using System.Activities.Validation;
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;

// ReSharper disable TooManyDependencies - stop reporting ReSharper issue with this file.
namespace SoftMaxPro.MaxlineAcquisitionPlanManager.Activities.Validation
{
    /// <summary>
    ///     From MSDN blogs "Implementing Custom Workflow Validation for the Workflow Designer"
    /// </summary>
    internal class ValidateActivityInWorkFlow : NativeActivity<Boolean>
    {
        #region Fields
        /// <summary>
        /// The callback receives the whole workflow tree, not the activity being validated. It must
        /// find its own place in the tree.
        /// </summary>
        private readonly Func<IEnumerable<Activity>, AcquisitionPlanElements.ValidationResult> _validateCallBack;

        private readonly GetWorkflowTree _getWorkflowTreeActivity;

        private readonly Variable<ValidationContext> _contextVariable;

        private readonly Variable<IEnumerable<Activity>> _getWorkFlowTreeResult;
        #endregion Fields

        #region Construction and Finalization
        //Includes the arguments to the validation function
        public ValidateActivityInWorkFlow(Func<IEnumerable<Activity>, AcquisitionPlanElements.ValidationResult> validateCallBack)
        {
            _validateCallBack = validateCallBack;
            _contextVariable = new Variable<ValidationContext>();
            _getWorkFlowTreeResult = new Variable<IEnumerable<Activity>>();
            // Built once per instance. Its arguments point at the two implementation variables: it
            // reads the context from one and writes the tree into the other.
            _getWorkflowTreeActivity = new GetWorkflowTree
            {
                ValidationContext = new InArgument<ValidationContext>(_contextVariable),
                Result = new OutArgument<IEnumerable<Activity>>(_getWorkFlowTreeResult),
            };
        }
        #endregion Construction and Finalization

        #region Method Implementations using methods from NativeActivity
        protected override void Execute(NativeActivityContext context)
        {
            var validationContext = ValidationContext.Get(context);
            // The context must be stored before scheduling, because the child reads it through its
            // InArgument.
            _contextVariable.Set(context, validationContext);

            // Schedule the activity that will go get the workflow tree and then validate the activity passing in the
            // workflow tree as the second argument to the method
            context.ScheduleActivity(_getWorkflowTreeActivity, OnCompleted);
        }

        /// <summary>
        /// Runs after the tree child completes. An invalid result adds a validation error to the
        /// enclosing constraint. Result carries the flag either way.
        /// </summary>
        private void OnCompleted(NativeActivityContext context, ActivityInstance completedInstance)
        {
            //retrieve the workflow tree and then validate the activity
            var workflow = _getWorkFlowTreeResult.Get(context);
            var validationResult = _validateCallBack(workflow);
            //If there is an error, then add the error to the ValidationContext
            if (!validationResult.IsValid)
                Constraint.AddValidationError(context, new ValidationError(validationResult.Message));
            //then set whether valid or not
            Result.Set(context, validationResult.IsValid);
        }

        /// <summary>
        /// The workflow runtime only accepts children, variables and arguments declared here.
        /// Dropping any of these lines makes execution or binding fail.
        /// </summary>
        protected override void CacheMetadata(NativeActivityMetadata metadata)
        {
            metadata.AddImplementationChild(_getWorkflowTreeActivity);
            RuntimeArgument settingArg = new RuntimeArgument("ValidationContext", typeof(ValidationContext), ArgumentDirection.In);
            // The argument names must match the property names for the binding to resolve.
            metadata.Bind(ValidationContext, settingArg);
            metadata.AddArgument(settingArg);
            RuntimeArgument activityArg = new RuntimeArgument("Activity", typeof(Activity), ArgumentDirection.In);
            metadata.Bind(Activity, activityArg);
            metadata.AddArgument(activityArg);
            metadata.AddImplementationVariable(_contextVariable);
            metadata.AddImplementationVariable(_getWorkFlowTreeResult);
        }
        #endregion Method Implementations using NativeActivity

        #region Properties
        // InArgument to validate the activity
        public InArgument<Activity> Activity { get; set; }

        //The passed in ValidationContext
        public InArgument<ValidationContext> ValidationContext { get; set; }
        #endregion Properties
        /// <summary>
        /// Generates a Workflow Constraint to validate a Maxline Activity
        /// </summary>
        /// <returns>A Workflow Constraint</returns>
        [SuppressMessage("ReSharper", "ObjectCreationAsStatement")]
        [SuppressMessage("StyleCop.CSharp.DocumentationRules", "SA1611:ElementParametersMustBeDocumented", Justification = "Reviewed.")]
        [SuppressMessage("StyleCop.CSharp.LayoutRules", "SA1516:ElementsMustBeSeparatedByBlankLine", Justification = "Reviewed.")]
        public static Constraint CreateMaxlineActivtyConstraint(Func<IEnumerable<Activity>, AcquisitionPlanElements.ValidationResult> validationFunction)
        {
            // The DelegateInArgument will be scoped to the body and will be bound to the passed 
            // in activity.
            DelegateInArgument<Activity> activity = new DelegateInArgument<Activity>();

            // Together with the activity argument, this is scoped to the constraint body and
            // filled by the validation framework for each validated activity.
            DelegateInArgument<ValidationContext> validationContext = new DelegateInArgument<ValidationContext>();

            // The constraint's only step runs this activity, so the outcome depends entirely on
            // the callback.
            return new Constraint<Activity>
            {
                Body = new ActivityAction<Activity, ValidationContext>
                {
                    Argument1 = activity,
                    Argument2 = validationContext,
                    Handler = new Sequence
                    {
                        Activities =
                        {
                            // lastly, apply the custom validation logic to the passed in Activity
                            // See http://msdn.microsoft.com/library/dd265232.aspx for up to 4 args if needed.
                            new ValidateActivityInWorkFlow(validationFunction)
                            {
                                ValidationContext = validationContext,
                                Activity = activity
                            },
                        }
                    }
                }
            };
        }
    }
}
