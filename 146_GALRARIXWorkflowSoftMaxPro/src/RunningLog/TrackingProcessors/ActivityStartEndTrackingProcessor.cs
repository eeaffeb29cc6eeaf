/*
 * Base for tracking processors that turn an activity state record of one activity type into a
 * fixed log message. Subclasses pass a started text, a finished text and an optional canceled
 * text. GetMessage picks one of them by the record's state, and GetActivityName supplies the name
 * shown beside it. ActivityTypeName holds the full type name of T, which the log service matches
 * against each record's activity type.
 */
using System;
using System.Activities;
using System.Activities.Tracking;
using GALRARIX.Workflow.SoftMaxPro.Properties;

namespace GALRARIX.Workflow.SoftMaxPro.RunningLog.TrackingProcessors
{
    internal abstract class ActivityStartEndTrackingProcessor<T> : IActivityTrackingProcessor where T : Activity
    {
        private readonly string _startedMessage;
        private readonly string _finishedMessage;
        private readonly string _canceledMessage;
        public string ActivityTypeName { get; } = typeof(T).FullName;

        protected ActivityStartEndTrackingProcessor(string startedMessage, string finishedMessage, string canceledMessage = null)
        {
            if (startedMessage == null)
            {
                throw new ArgumentNullException(nameof(startedMessage));
            }

            if (finishedMessage == null)
            {
                throw new ArgumentNullException(nameof(finishedMessage));
            }

            _startedMessage = startedMessage;
            _finishedMessage = finishedMessage;
            _canceledMessage = canceledMessage;
        }

        public string GetMessage(ActivityStateRecord record)
        {
            if (record.State == ActivityStates.Executing)
            {
                return _startedMessage;
            }

            if (record.State == ActivityStates.Canceled)
            {
                // A null canceled text falls back to the shared generic canceled message.
                return _canceledMessage ?? Resources.WorkflowActivity_CanceledStateRecord;
            }

            // Any other state, such as Closed or Faulted, reads as finished.
            return _finishedMessage;
        }

        public virtual string GetActivityName(ActivityStateRecord record)
        {
            return record.Activity.Name;
        }
    }
}
