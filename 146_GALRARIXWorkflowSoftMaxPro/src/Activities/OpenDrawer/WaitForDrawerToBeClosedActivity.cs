/*
 * Keeps the workflow idle while the drawer is open. It holds a bookmark with the same name
 * WaitForDrawerToBeClosedObserver reports. On each resumption it re-reads the drawer state,
 * creates a fresh bookmark if the drawer is still open, and lets the activity complete once the
 * drawer is closed.
 */
#region

using System.Activities;
using SoftMaxPro.Services;

#endregion

namespace GALRARIX.Workflow.SoftMaxPro.Activities.OpenDrawer
{
    public class WaitForDrawerToBeClosedActivity : NativeActivity
    {
        #region Methods

        private void ExecuteImpl(NativeActivityContext context)
        {
            if (context.GetExtension<IApplicationServiceProvider>().Instrument.IsDrawerOpen)
            {
                context.CreateBookmark("Instrument.DrawerClosed", Callback);
            }
            else
            {
                context.RemoveBookmark("Instrument.DrawerClosed");
            }
        }
        private void Callback(NativeActivityContext context, Bookmark bookmark, object value)
        {
            ExecuteImpl(context);
        }

        #endregion
        #region Overrides

        /// <summary>
        /// Creating bookmarks needs this to be true, or the runtime rejects the activity.
        /// </summary>
        protected override bool CanInduceIdle => true;

        protected override void Execute(NativeActivityContext context)
        {
            ExecuteImpl(context);
        }
        #endregion
    }
}
