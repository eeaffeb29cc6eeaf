/*
 * Status item showing the latest running-log entry, cut to a maximum length. It prefers the newest
 * event that names an activity and shows it as "Activity: message". Besides the base
 * notifications, it refreshes its text whenever the log gains an event or is cleared.
 */
using System.Linq;
using System.Windows.Media;
using GALRARIX.Workflow.SoftMaxPro.RunningLog;

namespace GALRARIX.Workflow.SoftMaxPro.Menu
{
    class WorkflowHostCurrentActivityStatusItem : WorkflowHostStatusItemBase
    {
        private readonly int _maxMessageLength;

        public WorkflowHostCurrentActivityStatusItem(int maxMessageLength) 
        {
            _maxMessageLength = maxMessageLength;
        }

        public override void SetWorkflowHost(IWorkflowHost workflow, IWorkflowLogService runningLog)
        {

            // Handlers are detached from the old log before the base replaces RunningLog, because
            // after that call the old log can no longer be reached to unsubscribe.
            if (RunningLog != null)
            {
                RunningLog.NewEvent -= RunningLogChanged;
                RunningLog.Cleared -= RunningLogChanged;
            }

            base.SetWorkflowHost(workflow, runningLog);

            if (RunningLog != null)
            {
                RunningLog.NewEvent += RunningLogChanged;
                RunningLog.Cleared += RunningLogChanged;
            }
        }

        private void RunningLogChanged(object sender, System.EventArgs newEventArgs)
        {
            NotifyMessageChanged();
        }

        public override string Message
        {
            get
            {
                if(Workflow == null)
                {
                    return string.Empty;
                }

                if (RunningLog?.GetEvents().Any() != true)
                {
                    return string.Empty;
                }

                LogEvent lastEvent = RunningLog.GetEvents().LastOrDefault(e => !string.IsNullOrEmpty(e.ActivityName));

                string message = string.Empty;
                if (lastEvent == null)
                {
                    // When no event carries an activity name, the newest event's plain message is
                    // used instead.
                    message = RunningLog.GetEvents().Last().Message;
                }
                else
                {
                    message = $"{lastEvent.ActivityName}: {lastEvent.Message}";
                }

                if (message.Length > _maxMessageLength)
                {
                    // Leaves room for the ellipsis: with a limit of 100 and a 130-character
                    // message, 97 characters remain plus three dots, giving exactly 100.
                    message = message.Remove(_maxMessageLength - 3) + "...";
                }

                return message;
            }
        }

        public override Color Color
        {
            get { return Colors.Black; }
        }
    }
}
