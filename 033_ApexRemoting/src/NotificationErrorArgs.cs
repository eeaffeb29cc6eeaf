/*
 * Event data for a failed delivery: the exception thrown, the intended recipient, and a label
 * naming the notify path that failed.
 */
using System;

namespace Apex.Remoting
{
    public class NotificationErrorArgs : EventArgs
    {
        internal NotificationErrorArgs(Exception error, IAttendee attendee, string errorSource)
        {
            Error = error;
            Attendee = attendee;
            ErrorSource = errorSource;
        }

        public string ErrorSource { get; private set; }
        public Exception Error { get; private set; }
        public IAttendee Attendee { get; private set; }
    }
}
