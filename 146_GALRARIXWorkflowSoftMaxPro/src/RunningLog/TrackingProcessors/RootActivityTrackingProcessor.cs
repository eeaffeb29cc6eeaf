/*
 * Supplies resource texts for the start, finish and cancel of the root activity through the shared
 * start/end base, and returns an empty activity name so root lines carry no activity label.
 */
using System.Activities.Tracking;
using GALRARIX.Workflow.Presentation.Activities.RootActivity;
using GALRARIX.Workflow.SoftMaxPro.Properties;

namespace GALRARIX.Workflow.SoftMaxPro.RunningLog.TrackingProcessors
{
    /// <inheritdoc />
    internal class RootActivityTrackingProcessor : ActivityStartEndTrackingProcessor<RootActivity>
    {
        public RootActivityTrackingProcessor()
            : base(Resources.RootActivityTrackingProcessor_StartedMessage,
                Resources.RootActivityTrackingProcessor_FinishedMessage,
                Resources.RootActivityTrackingProcessor_CanceledMessage)
        {

        }

        /// <inheritdoc />
        public override string GetActivityName(ActivityStateRecord record)
        {
            //don't show rootactivity name
            return string.Empty;
        }
    }
}
