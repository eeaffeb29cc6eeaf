/*
 * Menu item labeled Cancel that stops the running workflow through a cancel command; both its
 * enabled state and its execution depend only on that command's own check, not on a selected
 * document.
 */
using GALRARIX.Workflow.SoftMaxPro.Properties;
using GALRARIX.Workflow.SoftMaxPro.WorkflowCommands;
using SoftMaxPro.Services;
using SoftMaxPro.Services.ApplicationMenu;

namespace GALRARIX.Workflow.SoftMaxPro.Menu
{
    class StopWorkflowMenuItem : WorkflowMenuItemBase
    {
        private IWorkflowCommand mCancelCommand;

        public StopWorkflowMenuItem(IApplicationServiceProvider applicationServiceProvider) 
            : base(applicationServiceProvider)
        {
            DisplayName = "Cancel";
            Icon = LargeIcon = Resources.StopCircleIcon;
            MaximumSize = MinimumSize = RibbonToolSizing.ImageAndTextLarge;

            mCancelCommand = new CancelWorkflowCommand(applicationServiceProvider);
        }

        protected override bool OnCanExecute(object obj)
        {
            return mCancelCommand.CanExecute().IsSuccessful;
        }

        protected override void OnExecute(object obj)
        {
            // The check is repeated at execution time, so if cancelling stopped being possible
            // after the menu was enabled, nothing runs.
            if (mCancelCommand.CanExecute().IsSuccessful)
            {
                mCancelCommand.Execute(this);
            }
        }

    }
}
