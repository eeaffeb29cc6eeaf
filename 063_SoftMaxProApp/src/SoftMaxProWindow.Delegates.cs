using System;
using Infragistics.Windows.Ribbon;
using SoftMaxPro.ViewController;
using SoftMaxPro.Services.Notification;

namespace SoftMaxProApp
{
    public sealed partial class SoftMaxProWindow : XamRibbonWindow, IUser, ISectionImageProvider, IDisposable
    {
        #region Delegates

        /// <summary>
        /// Delegate used to notify the user or to ask for a confirmation
        /// </summary>
        /// <param name="notificationParameters"></param>
        private delegate ConfirmResponse NotifyOrConfirmDelegate(NotificationParameters notificationParameters);

        /// <summary>
        /// Delegate used to call a method that returns a boolean value
        /// </summary>
        private delegate bool ReturnBool();

        #endregion
    }
}
