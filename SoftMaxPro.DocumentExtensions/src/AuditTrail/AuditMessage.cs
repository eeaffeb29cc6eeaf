using System.Collections.Generic;

namespace SoftMaxPro.AuditTrail
{
    /// <summary>
    /// An audit trail entry about one document: a message key with its parameters, written to
    /// that document's trail. The document must be one that has a trail (IAuditObjectIdentifier).
    /// </summary>
    public class AuditMessage : IAuditMessage
    {
        private readonly IAuditObjectIdentifier _document;
        private readonly string _key;
        private readonly string[] _parameters;

        public AuditMessage(IDocumentPublic document, string key, params string[] parameters)
        {
            _document = (IAuditObjectIdentifier)document;
            _key = key;
            _parameters = parameters;
        }

        public string GetAuditMessageKey()
        {
            return _key;
        }

        public string[] GetAuditMessageParameters()
        {
            return _parameters;
        }

        public IEnumerable<IAuditObjectIdentifier> GetAuditIds()
        {
            return new[] { _document };
        }

        public bool IsBroadcastMessage()
        {
            return false;
        }
    }
}
