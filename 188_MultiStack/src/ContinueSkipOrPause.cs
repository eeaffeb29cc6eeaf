/*
 * Holds the settings for how a run error is handled, and defines the event data raised for
 * workflow progress and for run errors. ContinueSkipOrPause builds three OnErrorChoice objects and
 * one OnErrorOption, then ties them together in a MutualExclusiveDecision. RunErrorEventArgs gives
 * handlers the error type and, where present, the exception. Handlers can write back HowToHandle
 * and ParameterToUse. Its ToString turns these values into a message built from Resource strings.
 */
using System;
using System.Text;

// using Amico;  (nothing of it is used, and no assembly holds it)
using MultiStack.Properties;

namespace MultiStack
{
    /// <summary>
    /// Settings for how to handle user/machine intervention on a run error.
    /// </summary>
    public class ContinueSkipOrPause
    {
        /// <summary>
        /// Built in the constructor from the three choices and their rules; no member shown here
        /// reads it.
        /// </summary>
        private MutualExclusiveDecision core;

        private OnErrorChoice cont = new OnErrorChoice();
        private OnErrorChoice skip = new OnErrorChoice();
        private OnErrorChoice pause = new OnErrorChoice();

        private OnErrorOption alarm = new OnErrorOption();

        public ContinueSkipOrPause()
        {
            // Field initializers run before this body, so cont, skip, pause and alarm already
            // exist here. The choices are passed in the order continue, skip, pause. Each rule
            // links one choice to the same alarm option, with boolean arguments whose meaning
            // ChoiceOptionRule defines.
            core = new MutualExclusiveDecision
            (
                new OnErrorChoice[] { cont, skip, pause },
                new ChoiceOptionRule[]
                {
                    new ChoiceOptionRule(cont, alarm, false),
                    new ChoiceOptionRule(skip, alarm, true, false),
                    new ChoiceOptionRule(pause, alarm, true)
                }
            );
        }

        /// <summary>
        /// Continue stacking by using timestamp (barcode interpretation fails).
        /// </summary>
        public OnErrorChoice UseTimestamp
        {
            // Returns the same field that was handed to core in the constructor.
            get { return cont; }
        }

        /// <summary>
        /// Skip the plate (barcode interpretation fails).
        /// </summary>
        public OnErrorChoice Skip
        {
            get { return skip; }
        }

        /// <summary>
        /// Pause the stack (barcode interpretation fails).
        /// </summary>
        public OnErrorChoice Pause
        {
            get { return pause; }
        }

        /// <summary>
        /// Stop the stack in alarm state.
        /// </summary>
        public OnErrorOption Alarm
        {
            get { return alarm; }
        }
    }

    /// <summary>
    /// Pairs an action text with a time stamp. Both are fixed at construction and exposed
    /// read-only.
    /// </summary>
    public class WorkflowProgressChangedEventArgs : EventArgs
    {
        // --------
        //   data
        // --------
        private string action;
        private DateTime timeStamp;

        // -----------------
        //   construction
        // -----------------
        public WorkflowProgressChangedEventArgs(string action, DateTime stamp)
        {
            this.action = action;
            timeStamp = stamp;
        }

        // --------------
        //   interface
        // --------------
        public string Action
        {
            get { return action; }
        }
        public DateTime TimeStamp
        {
            get { return timeStamp; }
        }
    }

    /// <summary>
    /// Carries a run error to handlers, and carries back the handler's decision through HowToHandle
    /// and ParameterToUse.
    /// </summary>
    public class RunErrorEventArgs : EventArgs
    {
        // --------
        //   data
        // --------
        private ControlActions handlingAction;
        private ErrorTypes errType;
        private Object paramToUse;

        private Exception error;

        // -----------------
        //   construction
        // -----------------
        public RunErrorEventArgs(ErrorTypes errType)
        {
            this.errType = errType;
        }
        /// <summary>
        /// Chains to the one-argument constructor so that errType is set first. Error stays null
        /// when this overload isn't used.
        /// </summary>
        public RunErrorEventArgs(ErrorTypes errType, Exception err) : this(errType)
        {
            error = err;
        }

        // --------------
        //   interface
        // --------------
        public ControlActions HowToHandle                       // get / set
        {
            // Until a handler sets it, this holds the enum's default value, which ToString still
            // passes to GetTextFor.
            get { return handlingAction; }
            set { handlingAction = value; }
        }
        public ErrorTypes ErrorType
        {
            get { return errType; }
        }
        public Exception Error
        {
            get { return error; }
        }
        public Object ParameterToUse                            // get / set
        {
            get { return paramToUse; }
            set { paramToUse = value; }
        }

        // -----------
        //   output
        // -----------
        public override string ToString()
        {
            // For NoBarcode handled with Skip, this gives "Runtime event: " followed by the
            // No_barcode_found text, then the Skip_plate text, each ending with a period.
            StringBuilder res = new StringBuilder(string.Format
            (
                "Runtime event: {0}. {1}.",
                GetTextFor(ErrorType),
                GetTextFor(HowToHandle)
            ));

            // Optional parts are appended only when present, each starting with a space: the
            // parameter first, then the exception message.
            if (ParameterToUse != null)
            {
                res.AppendFormat(" Use parameter = {0}", ParameterToUse.ToString());
            }

            if (Error != null)
            {
                res.AppendFormat(" Error details: {0}", Error.Message);
            }

            return res.ToString();
        }

        /// <summary>
        /// Any ErrorTypes value not listed, including values cast from other integers, falls
        /// through to the Unknown_error_type text.
        /// </summary>
        private static string GetTextFor(ErrorTypes error)
        {
            switch (error)
            {
                case ErrorTypes.SystemFailure:
                    return Resource.System_Failure;

                case ErrorTypes.NoBarcode:
                    return Resource.No_barcode_found;

                case ErrorTypes.NoJobForPlate:
                    return Resource.No_job_found_for_plate;

                case ErrorTypes.StackFinished:
                    return Resource.Plate_magazine_is_empty;

                default:
                    return Resource.Unknown_error_type;
            }
        }
        /// <summary>
        /// Maps each ControlActions value to its Resource text; values not listed fall through to
        /// the Unknown_action_type text.
        /// </summary>
        private static string GetTextFor(ControlActions action)
        {
            switch (action)
            {
                case ControlActions.Skip:
                    return Resource.Skip_plate;

                case ControlActions.ContinueWithDefPar:
                    return Resource.Continue_with_default_parameter;

                case ControlActions.ImmediateStop:
                    return Resource.Stop_immediately;

                case ControlActions.WaitThenLoop:
                    return Resource.Wait_then_repeat;

                default:
                    return Resource.Unknown_action_type;
            }
        }
    }
}
