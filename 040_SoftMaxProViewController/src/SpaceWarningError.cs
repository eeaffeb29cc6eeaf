/*
 * Shows disk space notifications through the user object it was generated with. It offers a
 * blocking error for too little space, an OK/Cancel warning, and an OK/Cancel question when free
 * space could not be determined. Both OK/Cancel prompts return true only when the user confirms.
 */
using System.Globalization;
using System.Windows;
using SoftMaxPro.Services.Notification;

namespace SoftMaxPro.ViewController
{
    internal sealed class SpaceWarningError : ISpaceWarningError
    {
        private readonly IUser _user;

        /// <summary>
        /// Instances come only from Generate, since the constructor is private.
        /// </summary>
        internal static ISpaceWarningError Generate(IUser user)
        {
            var spaceWarningError = new SpaceWarningError(user);
            return spaceWarningError;
        }

        private SpaceWarningError(IUser user)
        {
            _user = user;
        }

        /// <summary>
        /// Only the needed space is formatted into the message. The notification offers OK alone
        /// and returns nothing, so the caller gets no choice back.
        /// </summary>
        public void DoError(int spaceNeededGB, int spaceAvailableGB)
        {
            var message = string.Format(CultureInfo.CurrentCulture,
                Properties.Resources.ErrorNotEnoughSpaceToPerformExperiment, spaceNeededGB);
            var notification = new NotificationParameters(message, ConfirmationOption.Ok, MessageBoxImage.Stop);
            _user.NotifyOrConfirm(notification);
        }

        public bool DoWarning(int spaceNeededGB, int spaceAvailableGB)
        {
            var message = string.Format(
                string.Format(CultureInfo.CurrentCulture, Properties.Resources.WarningNotEnoughSpaceToPerformExperiment, spaceNeededGB));
            var notification = new NotificationParameters(message, ConfirmationOption.OkCancel, MessageBoxImage.Stop);
            var result = _user.NotifyOrConfirm(notification);
            // Any response other than Confirmed, such as Cancel, counts as declining.
            return result == ConfirmResponse.Confirmed;
        }

        public bool DoFailedVerification(int spaceNeededGB)
        {
            var message = string.Format(CultureInfo.CurrentCulture,
                Properties.Resources.WarningCannotDetectFreeSpace, spaceNeededGB);
            var notification = new NotificationParameters(message, ConfirmationOption.OkCancel, MessageBoxImage.Question);
            var result = _user.NotifyOrConfirm(notification);
            return result == ConfirmResponse.Confirmed;
        }
    }
}
