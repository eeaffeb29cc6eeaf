/*
 * Menu item that resets the selected document's workflow to its default, but only after the user
 * confirms.
 */
using SoftMaxPro.Services;
using SoftMaxPro.Services.ApplicationMenu;
using SoftMaxPro.Services.Notification;

namespace GALRARIX.Workflow.SoftMaxPro.Menu.Designer
{
    class Clear : WorkflowMenuItemBase
    {
        public Clear(IApplicationServiceProvider applicationServiceProvider) 
            : base(applicationServiceProvider)
        {
            DisplayName = "Clear";
        }
        protected override bool OnCanExecute(object obj)
        {

            // A missing extension and an extension without a host both disable the item, because
            // the null-conditional yields null in either case.
            if (GetCurrentWorkflowExtension()?.Host == null)
            {
                return false;
            }
            return true;
        }

        protected override void OnExecute(object obj)
        {

            NotificationParameters param = new NotificationParameters("Clear workflow?", "This will clear workflow to default.  You will not be able to undo this change.  Are you sure?", ConfirmationOption.YesNo);
            // Only a Confirmed answer calls Reset; any other response leaves the workflow
            // untouched, since the change cannot be undone.
            if (ApplicationServiceProvider.UserInteractivity.Notify(param) == ConfirmResponse.Confirmed)
            {
                GetCurrentWorkflowExtension().Reset();
            }          
        }
    }
}
