using GALRARIX.GxPInterface;

namespace GALRARIX.GxPSMPDatabaseBasedPlugin
{
    /// <summary>
    /// Class which is used to combine all parameters that are needed to add an entry to the audit trail
    /// </summary>
    public class AddAuditTrailParameters : IAddAuditTrailParameters
    {
        /// <summary>
        /// Class which is used to combine all parameters that are needed to add an entry to the audit trail
        /// </summary>
        /// <param name="auditKey">describes a key in the file  language files SoftMax\D_ENGLISH.TXT</param>
        /// <param name="auditMessage">message that will be added to the audit trail</param>
        /// <param name="dateTimeFormat">the format string of the date time (would look like ddMMHH:mm:ss)</param>
        /// <param name="sessionId">the id of the session</param>
        /// <param name="auditEvent">the event of the audit entry</param>
        public AddAuditTrailParameters(string auditKey, string auditMessage, string dateTimeFormat, string sessionId, string auditEvent)
        {
            // All five values are stored as given, with no null or format check; the parameterless
            // constructor leaves every property null.
            AuditKey = auditKey;
            AuditMessage = auditMessage;
            DateTimeFormat = dateTimeFormat;
            SessionId = sessionId;
            AuditEvent = auditEvent;
        }

        /// <summary>
        /// Class which is used to combine all parameters that are needed to add an entry to the audit trail
        /// </summary>
        public AddAuditTrailParameters()
        { }
        
        #region IAddAuditTrailParameters Members

        public string AuditKey { get; set; }

        public string AuditMessage { get; set; }

        public string DateTimeFormat { get; set; }
         
        public string SessionId { get; set; }

        /// <summary>
        /// Not set by either constructor, so it stays null unless the caller assigns it after
        /// construction.
        /// </summary>
        public string UserNameLabel { get; set; }

        public string AuditEvent { get; set; }

        #endregion
    }
}
