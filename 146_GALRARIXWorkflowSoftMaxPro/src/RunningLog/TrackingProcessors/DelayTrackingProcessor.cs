/*
 * Builds running-log messages for the workflow Delay activity, including when a running delay is
 * expected to end.
 */
using System;
using System.Activities.Statements;
using System.Activities.Tracking;
using GALRARIX.Workflow.SoftMaxPro.Properties;

namespace GALRARIX.Workflow.SoftMaxPro.RunningLog.TrackingProcessors
{
    internal class DelayTrackingProcessor : IActivityTrackingProcessor
    {
        public string GetMessage(ActivityStateRecord record)
        {
            if (record.State == ActivityStates.Executing)
            {
                TimeSpan delayDuration = (TimeSpan) record.Arguments[nameof(Delay.Duration)];
                // The end is the record's event time in local time plus the duration; for example,
                // a start at 10:00 with a five-minute delay shows 10:05.
                DateTime whenWillEnd = record.EventTime.ToLocalTime() + delayDuration;
                return string.Format(Resources.DelayTrackingProcessor_GetMessage_StartedMessage, delayDuration,
                    whenWillEnd);
            }

            if (record.State == ActivityStates.Canceled)
            {
                return Resources.WorkflowActivity_CanceledStateRecord;
            }

            // Any state other than Executing or Canceled, including Faulted, reads as finished.
            return Resources.DelayTrackingProcessor_GetMessage_FinishedMessage;
        }

        public string GetActivityName(ActivityStateRecord record)
        {
            return record.Activity.Name;
        }
        
        public string ActivityTypeName { get; } = typeof(Delay).FullName;
    }
}
