/*
 * Non-broadcast audit message keyed FileAlteredOrModifiedOrTampered. It carries the file name as
 * its only parameter and targets the single identifier given at construction.
 */
using System;
using System.Collections.Generic;
using SoftMaxPro.AuditTrail;

namespace SoftMaxPro.ViewController.AuditTrail.Messages
{
    public class FileAlteredOrModifiedAuditMessage : IAuditMessage
    {
        private readonly IAuditObjectIdentifier _identifier;
        private readonly string _fileName;

        public FileAlteredOrModifiedAuditMessage(IAuditObjectIdentifier identifier, string fileName)
        {
            // Only null is rejected, so an empty file name is accepted. The identifier is not
            // checked and is wrapped as given.
            if (fileName == null) throw new ArgumentNullException("fileName");
            _identifier = identifier;
            _fileName = fileName;
        }

        public string GetAuditMessageKey()
        {
            return "FileAlteredOrModifiedOrTampered";
        }

        public string[] GetAuditMessageParameters()
        {
            return new[] { _fileName };
        }

        public IEnumerable<IAuditObjectIdentifier> GetAuditIds()
        {
            return new IAuditObjectIdentifier[] { _identifier };
        }

        public bool IsBroadcastMessage()
        {
            return false;
        }
    }
}
