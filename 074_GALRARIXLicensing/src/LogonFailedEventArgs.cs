using System;

namespace GALRARIX.Licensing
{
#if !NORAAILOGIN
    /// <summary>
    /// Event arguments for logon failed events.
    /// </summary>
    public class LogonFailedEventArgs : EventArgs
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="LogonFailedEventArgs" /> class.
        /// </summary>
        /// <param name="entitlementId">The entitlement identifier.</param>
        /// <param name="message">The message.</param>
        /// <param name="exception">An exception related to the log-on failure.</param>
        public LogonFailedEventArgs(int entitlementId, string message, Exception exception = null)
        {
            EntitlementId = entitlementId;
            Message = message;
            Exception = exception;
        }

        /// <summary>
        /// Gets or sets the entitlement identifier.
        /// </summary>
        /// <value>
        /// The entitlement identifier.
        /// </value>
        public int EntitlementId { get; set; }

        /// <summary>
        /// Gets the failure message.
        /// </summary>
        /// <value>
        /// The failure message.
        /// </value>
        public string Message { get; private set; }

        /// <summary>
        /// Gets an exception related to the log-on failure.
        /// </summary>
        /// <value>
        /// The exception.
        /// </value>
        public System.Exception Exception { get; private set; }
    }
#endif
}
