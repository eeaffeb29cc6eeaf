/*
 * Holds one audit-trail entry as plain strings. The constructor fills all five properties, and
 * each property keeps a public setter, so values can still be changed after construction.
 */
using System;
using GALRARIX.GxPModelInterface;
using RestSharp;
using RestSharp.Deserializers;

namespace GALRARIX.GxPSMPDatabaseBasedPlugin
{
    /// <summary>
    /// Class for hosting the audit trail as received from the WebService
    /// </summary>
    public class Audit : IAudit
    {
        /// <summary>
        /// The label is the second parameter and the user name the fourth, so positional callers
        /// must keep that order.
        /// </summary>
        public Audit(string formattedDateTime, string userId, string userNameLabel, string userName, string note)
        {
            DateTime = formattedDateTime;
            UserId = userId;
            UserName = userName;
            Note = note;
            UserNameLabel = userNameLabel;
        }

        #region IAudit Members

        public string DateTime { get; set; }

        public string UserNameLabel { get; set; }

        public string UserName { get; set; }

        public string UserId { get; set; }

        public string Note { get; set; }

        #endregion
    }
}
