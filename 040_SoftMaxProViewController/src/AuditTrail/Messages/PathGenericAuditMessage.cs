/*
 * Caller-keyed audit message about a path, built on NonDocumentRelatedMessageBase. It sets no
 * audit id, so it is written under the empty-GUID key.
 */
using System;
using SoftMaxPro.AuditTrail;
using SoftMaxPro.ReaderInterface;

namespace SoftMaxPro.ViewController.AuditTrail.Messages
{
    internal class PathGenericAuditMessage : NonDocumentRelatedMessageBase
    {
        private readonly string mPathName;
        private readonly string _messageKey;
        private readonly string _oldDocumentName;
        private readonly string _applicationName;
        private readonly string _message;

        public PathGenericAuditMessage(string messageKey, string pathName, string oldDocumentName, string message, string applicationName)
        {
            // The path may be empty but not null, and the application name must be non-empty.
            if (pathName == null) throw new ArgumentNullException("pathName");
            if (string.IsNullOrEmpty(applicationName)) throw new ArgumentNullException("applicationName");
            mPathName = pathName;
            _messageKey = messageKey;
            _oldDocumentName = oldDocumentName;
            _message = message;
            _applicationName = applicationName;
        }
        public override string GetAuditMessageKey()
        {
            return _messageKey;
        }

        public override string[] GetAuditMessageParameters()
        {
            // Order is message, old name (null becomes empty), path, then application name. The
            // old name comes before the path here, whereas DocumentGenericAuditMessage puts the
            // document name before the old name.
            return new[] { _message, _oldDocumentName ?? "", mPathName, _applicationName };
        }
    }
}
