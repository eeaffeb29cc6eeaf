/*
 * Base for broadcast messages. Subclasses supply the key and parameters, the ids are always empty,
 * and IsBroadcastMessage is true, so GxPAudit writes one entry per identifier from its callback.
 */
using System.Collections.Generic;
using SoftMaxPro.AuditTrail;

namespace SoftMaxPro.ViewController.AuditTrail.Messages
{
    public abstract class BroadcastAuditMessageBase : IAuditMessage
    {
        public abstract string GetAuditMessageKey();

        public abstract string[] GetAuditMessageParameters();

        protected BroadcastAuditMessageBase()
        {
        }

        public IEnumerable<IAuditObjectIdentifier> GetAuditIds()
        {
            return new IAuditObjectIdentifier[0];
        }

        public bool IsBroadcastMessage()
        {
            return true;
        }
    }
}
