/*
 * Lets an activity supply its validation as a plain callback. The Validated base classes register,
 * in their constructors, a constraint whose body runs ValidateActivityUsingActivityContext. That
 * activity calls the callback at validation time and turns a failed ValidationResult into a
 * workflow validation error. The delegate is bound to the abstract IsActivityValid, so the derived
 * class's override is what runs.
 */
using System;
using System.Activities;
using System.Activities.Statements;
using System.Activities.Validation;
using System.Collections.ObjectModel;
using GALRARIX.Workflow.SoftMaxPro.Activities;

namespace GALRARIX.Workflow.SoftMaxPro.ActivityValidation
{
    
    internal class ActivityValidation
    {
        internal void Initialize(Collection<Constraint> constraints, Func<ActivityContext, ValidationResult> activityValidationCallback)
        {
            constraints.Add(CreateValidationConstraint(activityValidationCallback));
        }
        /// <summary>
        /// Wraps the callback in a Constraint&lt;Activity&gt; whose action body is a one-step
        /// Sequence; the delegate arguments fill the action's two slots, but the callback itself
        /// sees only the activity context.
        /// </summary>
        private Constraint CreateValidationConstraint(Func<ActivityContext, ValidationResult> validationFunction)
        {
            var validationTarget = new DelegateInArgument<Activity>();
            var validationContext = new DelegateInArgument<System.Activities.Validation.ValidationContext>();
            return new Constraint<Activity>
            {
                Body = new ActivityAction<Activity, System.Activities.Validation.ValidationContext>
                {
                    Argument1 = validationTarget,
                    Argument2 = validationContext,
                    Handler = new Sequence
                    {
                        Activities =
                        {
                            new ValidateActivityUsingActivityContext(validationFunction)
                        }
                    }
                }
            };
        }
    }
    
    internal class ValidateActivityUsingActivityContext : NativeActivity<bool>
    {
        private readonly Func<ActivityContext, ValidationResult> _validateCallBack;
        internal const char ErrorMessagePreFix = '\x02';

        public ValidateActivityUsingActivityContext(Func<ActivityContext, ValidationResult> validateCallBack)
        {
            _validateCallBack = validateCallBack;
        }

        protected override void Execute(NativeActivityContext context)
        {
            var isValid = _validateCallBack(context);
            if (isValid.IsValid == false)
            {
                // Reported as an error rather than a warning (second argument false), with
                // ErrorMessagePreFix placed before the callback's message.
                var error = new ValidationError(ErrorMessagePreFix + isValid.Message, false);
                Constraint.AddValidationError(context, error);
            }
            // The result mirrors the callback's verdict whether or not an error was added.
            Result.Set(context, isValid.IsValid);
        }
    }
    
    public abstract class ValidatedNativeActivity : NativeActivity
    {
        protected abstract ValidationResult IsActivityValid(ActivityContext env);
        
        /// <summary>
        /// Adds one such constraint per instance at construction.
        /// </summary>
        protected ValidatedNativeActivity()
        {
            var validation = new ActivityValidation();
            validation.Initialize(Constraints, IsActivityValid);
        }
    }
    
    public abstract class ValidatedAsyncActivity<T> : AsyncSmpActivityBase<T>
    {
        protected abstract ValidationResult IsActivityValid(ActivityContext env);

        protected ValidatedAsyncActivity()
        {
            var validation = new ActivityValidation();
            validation.Initialize(Constraints, IsActivityValid);
        }

    }
    
    public class ValidationResult
    {
        public ValidationResult(bool isValid, string message)
        {
            IsValid = isValid;
            Message = message;
        }

        /// <summary>
        /// Shared success instance with an empty message; its properties are read-only, so any
        /// IsActivityValid can return it.
        /// </summary>
        public static ValidationResult ValidResult { get; } = new ValidationResult(true, string.Empty);
        public bool IsValid { get; }
        public string Message { get; }
    }
}
