using System.Linq;

namespace GALRARIX.Licensing
{
#if !NORAAILOGIN
    /// <summary>
    /// Describes an issue that could prevent a software from running;
    /// </summary>
    public class LogonIssue
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="LogonIssue"/> class.
        /// </summary>
        /// <param name="identification">The identification.</param>
        /// <param name="logonFailureMessage">The logon failure message.</param>
        public LogonIssue(EntitlementIdentification identification, string logonFailureMessage)
        {
            LogonFailureMessage = logonFailureMessage;
            Identification = identification;
        }

        /// <summary>
        /// Gets the identification.
        /// </summary>
        /// <value>
        /// The identification.
        /// </value>
        public EntitlementIdentification Identification { get; protected set; }

        /// <summary>
        /// Gets the logon failure message, or an empty string if there is no failure message.
        /// </summary>
        /// <value>
        /// The logon failure message.
        /// </value>
        public string LogonFailureMessage { get; protected set; }
    }
#endif
}
