/*
 * Wraps a free-text import notification for the audit trail. The key is fixed, and the text,
 * checked only for null, becomes the single parameter, so an empty message is accepted.
 */
using SoftMaxPro.AuditTrail;

namespace SoftMaxPro.ViewController.AuditTrail.Messages
{
    internal class DataImportNotificationAuditMessage : AuditMessageBase
    {
        private readonly string _message;

        public DataImportNotificationAuditMessage(IAuditObjectIdentifier auditObjectIdentifier, string message) : base(auditObjectIdentifier)
        {
            if (message == null) throw new System.ArgumentNullException(nameof(message));

            _message = message;
        }

        public override string GetAuditMessageKey()
        {
            return "FileImportNotification";
        }

        public override string[] GetAuditMessageParameters()
        {
            return new[] {_message};
        }
    }

}
