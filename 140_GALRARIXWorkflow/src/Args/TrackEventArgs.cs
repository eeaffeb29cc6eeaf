using System;
using System.Activities.Tracking;

namespace GALRARIX.Workflow.Args
{
    /// <summary>
    /// Carries one tracking record and the id of the activity the workflow last idled in.
    /// </summary>
    public class TrackEventArgs : EventArgs
    {
        public TrackEventArgs(TrackingRecord record, TimeSpan timeout, string activityId)
        {
            Record = record;
            Timeout = timeout;
            ActivityId = activityId;
        }

        public TrackingRecord Record { get; private set; }

        public TimeSpan Timeout { get; private set; }

        public string ActivityId { get; private set; }
    }
}
