/*
 * Composite drawer step. It first runs OpenDrawerActivity as a child. It then optionally asks the
 * user a yes/no question and, depending on the answer and the instrument, either closes the drawer
 * again, waits for it to be closed, or finishes. All three children are created once in the
 * constructor and registered in CacheMetadata, which the runtime needs before Execute and the
 * completion callback may schedule them.
 */
#region

using System.Activities;
using System.Activities.Tracking;
using System.Diagnostics;
using SoftMaxPro;
using SoftMaxPro.Services;
using SoftMaxPro.Services.Notification;
using IApplicationServiceProvider = SoftMaxPro.Services.IApplicationServiceProvider;
using GALRARIX.Workflow.SoftMaxPro.Activities.CloseDrawer;

#endregion

namespace GALRARIX.Workflow.SoftMaxPro.Activities.OpenDrawer
{
    public class OpenDrawerWithWaitActivity : NativeActivity
    {
        #region Properties

        /// <summary>
        /// Defaults to a literal true in the constructor, so waiting is on unless it is switched
        /// off.
        /// </summary>
        public InArgument<bool> WaitForDrawToClose { get; set; }
        public string Message { get; set; }

        #endregion

        #region Fields

        /// <summary>
        /// Implementation children, shared by every execution of this activity object.
        /// </summary>
        private readonly WaitForDrawerToBeClosedActivity mWaitForDrawerToCloseActivity;
        private readonly OpenDrawerActivity mOpenDrawer;
        private readonly CloseDrawerActivity mCloseDrawer;

        #endregion

        #region Constructors

        public OpenDrawerWithWaitActivity()
        {
            DisplayName = "Open Drawer";
            WaitForDrawToClose = new InArgument<bool>(true);
            Message = string.Empty;
            mWaitForDrawerToCloseActivity = new WaitForDrawerToBeClosedActivity();
            mOpenDrawer = new OpenDrawerActivity();
            mCloseDrawer = new CloseDrawerActivity();
        }

        #endregion


        #region Methods

        protected override void CacheMetadata(NativeActivityMetadata metadata)
        {
            // The argument is declared required, so the workflow fails validation if it is left
            // unbound.
            var waitForDrawToCloseArgument = new RuntimeArgument("WaitForDrawToClose", typeof(bool), ArgumentDirection.In, true);
            metadata.Bind(WaitForDrawToClose, waitForDrawToCloseArgument);
            metadata.AddArgument(waitForDrawToCloseArgument);
            metadata.AddImplementationChild(mWaitForDrawerToCloseActivity);
            metadata.AddImplementationChild(mOpenDrawer);
            metadata.AddImplementationChild(mCloseDrawer);
        }
        #endregion

        protected override void Execute(NativeActivityContext context)
        {
            // All further steps happen in OnOpenDrawerCompleted, after the drawer has opened or
            // the open step was cancelled.
            context.ScheduleActivity(mOpenDrawer, OnOpenDrawerCompleted);
        }

        private void OnOpenDrawerCompleted( NativeActivityContext context, ActivityInstance completedInstance)
        {
            var appServiceProvider = context.GetExtension<IApplicationServiceProvider>();
            // The instrument service must implement IInstrumenService2, otherwise this cast
            // throws.
            var hasExternalCloseDrawerButton = ((IInstrumenService2)appServiceProvider.Instrument).HasExternalCloseDrawerButton;
            // Without an external close button, an empty Message is replaced with the auto-close
            // prompt. The assignment stays on the activity object, so later runs of the same
            // instance start with this text.
            if ( string.IsNullOrEmpty( Message ) && !hasExternalCloseDrawerButton )
            {
                Message = Properties.Resources.AutoCloseDrawerActivity_Message;
            }

            // The user is only prompted when there is text. This is true only if the user answered
            // with confirmation.
            var hasMessageAndRequiresNotConfirmation = 
                !string.IsNullOrEmpty( Message ) &&
                appServiceProvider.UserInteractivity.Notify( new NotificationParameters(
                    Properties.Resources.WorkflowMessageCaption,
                    Message,
                    ConfirmationOption.YesNo ) ) == ConfirmResponse.Confirmed;

            // For example, with an empty Message, no external button and a Yes answer, a tracking
            // record is written and the drawer is closed automatically. With a No answer, the code
            // goes on to the wait check.
            if( hasMessageAndRequiresNotConfirmation )
            {
                var confirmMessage = string.Format(
                    Properties.Resources.OpenDrawerActivity_ConfirmMessage,
                    Message);
                context.Track(
                   new SmpCustomTrackingRecord(
                       confirmMessage,
                       TraceLevel.Info));
                // When an external close button exists, a confirmed prompt is only tracked, and
                // the code falls through to the wait check.
                if( !hasExternalCloseDrawerButton )
                {
                    context.ScheduleActivity( mCloseDrawer, OnCloseDrawerCompleted );
                    return;
                }
            }
            // Simulated instruments never wait, because their drawer state would not change.
            var shallWaitForDrawerToClose = WaitForDrawToClose.Get(context)
                && !appServiceProvider.Instrument.IsSimulated;

            if( !shallWaitForDrawerToClose )
            {
                return;
            }

            // The child idles on a bookmark until the drawer reports closed.
            context.ScheduleActivity(mWaitForDrawerToCloseActivity, OnWaitForDrawerToCloseActivityCompleted);
        }
        /// <summary>
        /// Only records that the automatic close finished.
        /// </summary>
        private void OnCloseDrawerCompleted( NativeActivityContext context, ActivityInstance completedInstance )
        {
            context.Track( new SmpCustomTrackingRecord( "PlateDrawer Autoclose done.",
                TraceLevel.Info ) );
        }

        private void OnWaitForDrawerToCloseActivityCompleted( NativeActivityContext context, ActivityInstance completedInstance )
        {
            System.Console.WriteLine();
        }
    }
}
