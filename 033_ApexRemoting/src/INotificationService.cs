using System;
using System.Runtime.Remoting;

namespace Apex.Remoting
{
    /// <summary>
    /// Interface to a service that distributes notifications
    /// </summary>
    public interface INotificationService
    {
        /// <summary>
        /// Send notification to all attendees
        /// </summary>
        /// <param name="type">type of the notification</param>
        /// <param name="subject">related attendee, usually the attendee to leave </param>
        /// <param name="dev">commdevice manager to compose</param>
        /// <param name="reas">reason for the notification</param>
        void NotifyAttendees(NotificationTypes type, IAttendee subject, ICommDevice dev, DeviceListChangeReason reas);
        /// <summary>
        /// Notification distributed when an attende who has both spy and receiver roles, receives a message.
        /// </summary>
        /// <param name="dlg">The dialog which receives the message</param>
        /// <param name="msg">The message</param>
        /// <param name="n">An integer if relevant</param>
        /// <param name="s1">A string extra if relevant</param>
        /// <param name="s2">A second string extra if relevant</param>
        void NotifyReceiverOnMessage(ICommunicationDialog dlg, string msg, int n, string s1, string s2);
		/// <summary>
		/// Notification of download progress...
		/// </summary>
		/// <param name="dlg">the dialog which receives the update progress</param>
		/// <param name="msg">status message</param>
		/// <param name="percDone">progress in percent </param>
		/// <param name="error">RemotingException in case of an error</param>
        void NotifyReceiverOnUpdateProgress(ICommunicationDialog dlg, string msg, int percDone, RemotingException error);
        /// <summary>
        /// Notify that something is happening on a communication dialog
        /// </summary>
        /// <param name="type">Type of the notification</param>
        /// <param name="dlg">The dialog</param>
        /// <param name="msg">The message</param>
        /// <param name="n">An integer if relevant</param>
        /// <param name="s1">A string extra if relevant</param>
        /// <param name="s2">A second string extra if relevant</param>
        void NotifySpies(NotificationTypes type, ICommunicationDialog dlg, string msg, int n, string s1, string s2);
		/// <summary>
        /// Notify that a diagnostic message is received on the polling dialog
        /// </summary>
        /// <param name="type">type of the notification</param>
        /// <param name="msg">The actual diagnostic message</param>
        /// <param name="dev">The device on which this info is received</param>
        void NotifySpiesOnPolling(NotificationTypes type, string msg, ICommDevice dev);
		/// <summary>
		/// Raised when distributing a notification fails. Because it is an event on a remotable
		/// interface, handlers attached from another process receive it through remoting, so their
		/// types must be reachable there.
		/// </summary>
		event EventHandler<NotificationErrorArgs > NotificationError;
	}
}
