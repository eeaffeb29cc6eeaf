/*
 * Broadcast audit message keyed CloseOnLockDialog, with no parameters and no ids. GxPAudit writes
 * it against every identifier from its callback, or once under the empty-GUID key when there are
 * none.
 */
using System.Collections.Generic;
using SoftMaxPro.AuditTrail;

namespace SoftMaxPro.ViewController.AuditTrail.Messages
{
    public class CloseOnLockDialogAuditMessage : IAuditMessage
    {
        public string GetAuditMessageKey()
        {
            return "CloseOnLockDialog";
        }

        public string[] GetAuditMessageParameters()
        {
            return new string[] { };
        }

        public IEnumerable<IAuditObjectIdentifier> GetAuditIds()
        {
            return new IAuditObjectIdentifier[] { };
        }

        public bool IsBroadcastMessage()
        {
            return true;
        }
    }
}
