/*
 * Holds three audit building blocks: a generic document message whose key and text come from the
 * caller, a document status change message, and an identifier that always reports the empty GUID
 * string. Both messages are non-broadcast and hold exactly one identifier, so GxPAudit writes each
 * of them once against that key.
 */
using System;
using System.Collections.Generic;
using SoftMaxPro.AuditTrail;

namespace SoftMaxPro.ViewController.AuditTrail.Messages
{
    public class DocumentGenericAuditMessage : IAuditMessage
    {
        private readonly string _documentName;
        private readonly string _messageKey;
        private readonly string _oldDocumentName;
        private readonly string _applicationName;
        private readonly string _message;
        private readonly List<IAuditObjectIdentifier> _documentKeys;

        /// <summary>
        /// The document name may be empty but not null, and the application name must be non-empty.
        /// The identifier list always holds exactly the one value passed in, including the null
        /// default.
        /// </summary>
        public DocumentGenericAuditMessage(string messageKey, string documentName, string oldDocumentName, string message, string applicationName, IAuditObjectIdentifier auditObjectIdentifier=null)
        {
            if (documentName == null) throw new ArgumentNullException("documentName");
            if (string.IsNullOrEmpty(applicationName)) throw new ArgumentNullException("applicationName");
            _documentName = documentName;
            _messageKey = messageKey;
            _oldDocumentName = oldDocumentName;
            _message = message;
            _applicationName = applicationName;
            _documentKeys = new List<IAuditObjectIdentifier> {auditObjectIdentifier};
        }

        public string GetAuditMessageKey()
        {
            return _messageKey;
        }

        public string[] GetAuditMessageParameters()
        {
            // Order is message, document name, old name (null becomes empty), then application
            // name.
            return new[] { _message, _documentName, _oldDocumentName??"", _applicationName};
        }

        public IEnumerable<IAuditObjectIdentifier> GetAuditIds()
        {
            return _documentKeys;
        }

        public bool IsBroadcastMessage()
        {
            return false;
        }
    }

    public class DocumentStatusChangedAuditMessage : IAuditMessage
    {
        private readonly string _old;
        private readonly string _new;
        private readonly List<IAuditObjectIdentifier> _documentKeys;

        public DocumentStatusChangedAuditMessage(string oldStatus, string newStatus, string comment, IAuditObjectIdentifier section)
        {
            _documentKeys = new List<IAuditObjectIdentifier> {section};
            _old = oldStatus;
            // A comment, when present, is folded into the new-status parameter after a blank line
            // and a Comment: label. For example, status Locked with comment ok gives Locked, two
            // newlines, Comment:, a newline, then ok. A null or empty comment leaves the status as
            // it is.
            _new = newStatus + (string.IsNullOrEmpty(comment) ? "" : Environment.NewLine + Environment.NewLine +  "Comment:" + Environment.NewLine +  comment);
           
        }

        public IEnumerable<IAuditObjectIdentifier> GetAuditIds()
        {
            return _documentKeys;
        }

        public string GetAuditMessageKey()
        {
            return "DocumentStatusChanged";
        }

        public string[] GetAuditMessageParameters()
        {
            return new[] { _old, _new };
        }

        public bool IsBroadcastMessage()
        {
            return false;
        }
    }

    /// <summary>
    /// Identifier whose audit id is always Guid.Empty as a string. NonDocumentRelatedMessageBase
    /// returns it when no audit id has been set.
    /// </summary>
    public class EmptyAuditKeyImpl : IAuditObjectIdentifier
    {
        public string GetAuditId()
        {
            return Guid.Empty.ToString();
        }
    }
}
