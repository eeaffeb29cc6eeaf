/*
 * Non-broadcast audit message keyed CloseDocument, with no parameters, written against the one
 * document identifier given at construction.
 */
using System;
using System.Collections.Generic;
using SoftMaxPro.AuditTrail;

namespace SoftMaxPro.ViewController.AuditTrail.Messages
{
    public class DocumentClosedAuditMessage : IAuditMessage
    {
        private readonly List<IAuditObjectIdentifier> _documentKeys;

        public DocumentClosedAuditMessage(IAuditObjectIdentifier section)
        {
            // Null throws ArgumentNullException, so GetAuditIds always returns exactly one
            // non-null identifier.
            if (section == null) throw new ArgumentNullException("identifier");
            _documentKeys = new List<IAuditObjectIdentifier> { section };
        }

        public IEnumerable<IAuditObjectIdentifier> GetAuditIds()
        {
            return _documentKeys;
        }

        public string GetAuditMessageKey()
        {
            return "CloseDocument";
        }

        public string[] GetAuditMessageParameters()
        {
            return new string[] { };
        }

        public bool IsBroadcastMessage()
        {
            return false;
        }
    }
}
