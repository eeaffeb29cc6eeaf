/*
 * Menu item that pauses the selected document's workflow through a pause command, and relabels
 * itself to Pausing while the host reports that a pause is in progress.
 */
using GALRARIX.Workflow.SoftMaxPro.Properties;
using GALRARIX.Workflow.SoftMaxPro.WorkflowCommands;
using SoftMaxPro.Services;
using SoftMaxPro.Services.ApplicationMenu;

namespace GALRARIX.Workflow.SoftMaxPro.Menu
{
    class PauseWorkflowMenuItem : WorkflowMenuItemBase
    {
        private IWorkflowCommand mPauseCommand;

        public PauseWorkflowMenuItem(IApplicationServiceProvider applicationServiceProvider) 
            : base(applicationServiceProvider)
        {
            DisplayName = "Pause";
            Icon = LargeIcon = Resources.PauseCircleIcon;
            MaximumSize = MinimumSize = RibbonToolSizing.ImageAndTextLarge;

            mPauseCommand = new PauseWorkflowCommand(applicationServiceProvider);
        }

        protected override bool OnCanExecute(object obj)
        {
            IWorkflowDocumentExtension currentWorkflowExtension = GetCurrentWorkflowExtension();
            IWorkflowHost workflow = currentWorkflowExtension?.Host;

            if (workflow == null)
            {
                return false;
            }

            // The label changes as a side effect of the enabled check, so it updates only when
            // that check runs; with no host the method returns first and the last label stays.
            DisplayName = workflow.IsPausing ? "Pausing" : "Pause";

            return mPauseCommand.CanExecute().IsSuccessful;
        }

        protected override void OnExecute(object obj)
        {
            IWorkflowDocumentExtension currentWorkflowExtension = GetCurrentWorkflowExtension();

            // The command's check is repeated here, so the pause runs only if it is still allowed
            // at the moment of execution.
            if (mPauseCommand.CanExecute().IsSuccessful)
            {
                mPauseCommand.Execute(this);
            }
        }

    }
}
