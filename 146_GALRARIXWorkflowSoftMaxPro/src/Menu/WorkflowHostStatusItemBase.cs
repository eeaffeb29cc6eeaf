/*
 * Base for status items that watch a workflow host and its running log, and tell bindings to
 * re-read Message and Color whenever either reports a change. SetWorkflowHost may be called
 * repeatedly and with nulls; each call swaps the watched pair, and subclasses supply the two
 * values.
 */
using System.Windows.Media;
using GALRARIX.Workflow.Presentation.ViewModels;
using GALRARIX.Workflow.SoftMaxPro.RunningLog;
using SoftMaxPro.Services.ApplicationMenu;

namespace GALRARIX.Workflow.SoftMaxPro.Menu
{
    abstract class WorkflowHostStatusItemBase : ViewModelBase, IStatusItem
    {
        protected IWorkflowHost Workflow { get; private set; }
        protected IWorkflowLogService RunningLog { get; private set; }

        public virtual void SetWorkflowHost(IWorkflowHost workflow, IWorkflowLogService runningLog)
        {
            // Old handlers are removed before the references are replaced, so a host or log that
            // is no longer shown cannot keep raising updates here.
            if (Workflow != null)
            {
                Workflow.Paused -= WorkflowStateChanged;
                Workflow.Pausing -= WorkflowStateChanged;
                Workflow.Started -= WorkflowStateChanged;
                Workflow.StartingPreview -= WorkflowStateChanged;
                Workflow.Stopped -= WorkflowStateChanged;
            }

            if (RunningLog != null)
            {
                RunningLog.NewEvent -= WorkflowStateChanged;
            }

            Workflow = workflow;
            RunningLog = runningLog;

            if (Workflow != null)
            {
                Workflow.Paused += WorkflowStateChanged;
                Workflow.Pausing += WorkflowStateChanged;
                Workflow.Started += WorkflowStateChanged;
                Workflow.StartingPreview += WorkflowStateChanged;
                Workflow.Stopped += WorkflowStateChanged;
            }

            if (RunningLog != null)
            {
                RunningLog.NewEvent += WorkflowStateChanged;
            }

            // These are raised unconditionally, so views refresh for the new pair even before any
            // host or log event has fired.
            OnPropertyChanged("Message");
            OnPropertyChanged("Color");

        }

        private void WorkflowStateChanged(object sender, System.EventArgs eventArgs)
        {
            NotifyMessageChanged();
        }

        /// <summary>
        /// Virtual so that subclasses can reuse this single refresh path from their own event
        /// handlers.
        /// </summary>
        protected virtual void NotifyMessageChanged()
        {
            OnPropertyChanged("Message");
            OnPropertyChanged("Color");
        }

        public abstract string Message { get; }

        public abstract Color Color { get; }
    }
}
