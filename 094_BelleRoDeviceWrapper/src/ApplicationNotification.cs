using System;

namespace BelleRo.DeviceWrapper
{
    /// <summary>
    /// Notification data. Weak typed to facilitate adding new notifications without changing the signature.
    /// </summary>
    public enum ApplicationNotification
    {
        PositionChanged,
        ManualPositionChanged,
        ParameterChanged,
        OlympusAsyncStageMoveStarted,
        OlympusAsyncStageMoveEnded,

        /// <summary>
        /// Signifies that an exposure has been completed.
        /// </summary>
        ExposureComplete,

        /// <summary>
        /// Signifies that an exposure has been initiated.
        /// </summary>
        ExposureInitiated,

        /// <summary>
        /// Signifies that live mode has been switched on.
        /// </summary>
        LiveOn,

        /// <summary>
        /// Signifies that live mode has been switched off.
        /// </summary>
        LiveOff
    }

    /// <summary>
    /// Notification event that communicates back a hardware event to be handled by an assembly that is
    /// higher in the coding chain.
    /// </summary>
    public class ApplicationNotificationEventArgs : EventArgs
    {
        /// <summary>
        /// Set only by the constructor, so the type and data seen by every handler stay as raised.
        /// </summary>
        private ApplicationNotification _notificationType;
        private int _notificationData;

        /// <summary>
        /// What is driving the notification?
        /// </summary>
        /// <value>The type of application notification.</value>
        public ApplicationNotification NotificationType
        {
            // The enum names the event; Data carries any value that goes with it, so new kinds
            // need no new signature.
            get { return _notificationType; }
        }

        /// <summary>
        /// Gets the notification data.
        /// </summary>
        /// <value>The notification data.</value>
        public int Data
        {
            // The meaning of the number depends on NotificationType; the args class itself places
            // no range on it.
            get { return _notificationData; }
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="ApplicationNotificationEventArgs"/> class.
        /// </summary>
        /// <param name="type">The notification type.</param>
        /// <param name="data">The notification data.</param>
        public ApplicationNotificationEventArgs(ApplicationNotification type, int data)
        {
            // No check is made on type, so a cast integer outside the enum passes through
            // unchanged.
            _notificationType = type;
            _notificationData = data;
        }
    }
}
