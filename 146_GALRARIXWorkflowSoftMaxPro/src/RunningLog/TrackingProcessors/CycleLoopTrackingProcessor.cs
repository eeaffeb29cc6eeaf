/*
 * Builds running-log messages for the cycle loop activity, reading its loop count and interval
 * from the record's arguments when it starts.
 */
using System;
using System.Activities;
using System.Activities.Tracking;
using GALRARIX.Workflow.SoftMaxPro.Activities.CycleLoop;
using GALRARIX.Workflow.SoftMaxPro.Properties;

namespace GALRARIX.Workflow.SoftMaxPro.RunningLog.TrackingProcessors
{
    internal class CycleLoopTrackingProcessor : IActivityTrackingProcessor
    {
        public string GetMessage(ActivityStateRecord record)
        {
            if (record.State == ActivityStates.Executing)
            {
                // The arguments are keyed by the activity's property names; a missing key or a
                // value of another type makes this lookup or cast throw.
                int totalLoops = (int) record.Arguments[nameof(CycleLoopActivity.Cycles)];
                TimeSpan delayInterval = (TimeSpan) record.Arguments[nameof(CycleLoopActivity.IntervalInArgument)];
                
                return string.Format(Resources.CycleLoopActivityLog_StartingMessage, totalLoops, delayInterval);
            }

            if (record.State == ActivityStates.Canceled)
            {
                return Resources.WorkflowActivity_CanceledStateRecord;
            }

            if (record.State == ActivityStates.Closed)
            {
                return Resources.WorkflowLog_GenericWorkflowActivity_FinishedMessage;
            }
            
            // States not handled above, such as Faulted, produce an empty message.
            return "";
        }

        public string GetActivityName(ActivityStateRecord record)
        {
            return record.Activity.Name;
        }
        
        public string ActivityTypeName { get; } = typeof(CycleLoopActivity).FullName;
    }
}
