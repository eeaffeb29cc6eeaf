/*
 * Single menu button that either starts or resumes the selected document's workflow. While the
 * host reports that it is paused, the button shows Resume with the resume icon and runs the resume
 * command; otherwise it shows Start and runs the start command. The label and icon are switched
 * inside the enabled check, so they follow the host state each time that check runs.
 */
using GALRARIX.Workflow.SoftMaxPro.Properties;
using GALRARIX.Workflow.SoftMaxPro.WorkflowCommands;
using SoftMaxPro.Services;
using SoftMaxPro.Services.ApplicationMenu;

namespace GALRARIX.Workflow.SoftMaxPro.Menu
{
    class StartWorkflowMenuItem : WorkflowMenuItemBase
    {
        private IWorkflowCommand mStartCommand;
        private IWorkflowCommand mResumeCommand;

        public StartWorkflowMenuItem(IApplicationServiceProvider applicationServiceProvider) 
            : base(applicationServiceProvider)
        {
            DisplayName = "Start";
            Icon = LargeIcon = Resources.PlayCircleIcon;
            MaximumSize = MinimumSize = RibbonToolSizing.ImageAndTextLarge;

            mStartCommand = new StartWorkflowCommand(applicationServiceProvider);
            mResumeCommand = new ResumeWorkflowCommand(applicationServiceProvider);
        }

        protected override bool OnCanExecute(object obj)
        {
            IWorkflowDocumentExtension currentWorkflowExtention = GetCurrentWorkflowExtension();

            if (currentWorkflowExtention == null)
            {
                return false;
            }

            DisplayName = currentWorkflowExtention.Host.IsPaused ? "Resume" : "Start";
            Icon = LargeIcon = currentWorkflowExtention.Host.IsPaused ? Resources.ResumeCircleIcon : Resources.PlayCircleIcon;

            // The item is enabled when either command could run; for example, a paused host whose
            // resume is allowed enables the item even if start is refused.
            return mStartCommand.CanExecute().IsSuccessful || mResumeCommand.CanExecute().IsSuccessful;
        }

        protected override void OnExecute(object obj)
        {
            IWorkflowDocumentExtension currentWorkflowExtention = GetCurrentWorkflowExtension();

            if (currentWorkflowExtention == null)
            {
                return;
            }
            // Each branch pairs the host state with its own command's check, so a paused host
            // whose resume check fails does nothing, with no fallback to start.
            if (!currentWorkflowExtention.Host.IsPaused &&  mStartCommand.CanExecute().IsSuccessful)
            {
                mStartCommand.Execute(this);
            }
            else if (currentWorkflowExtention.Host.IsPaused && mResumeCommand.CanExecute().IsSuccessful)
            {
                mResumeCommand.Execute(this);
            }
        }

        
    }
}
