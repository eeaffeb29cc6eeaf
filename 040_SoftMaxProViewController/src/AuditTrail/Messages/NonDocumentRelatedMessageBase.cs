/*
 * Base for non-broadcast messages that are not tied to a document. Subclasses supply the key and
 * parameters and may set mAuditId.
 */
using System.Collections.Generic;
using SoftMaxPro.AuditTrail;
using SoftMaxPro.Logger;

namespace SoftMaxPro.ViewController.AuditTrail.Messages
{
    public abstract class NonDocumentRelatedMessageBase : IAuditMessage
    {
        public abstract string GetAuditMessageKey();

        public abstract string[] GetAuditMessageParameters();

        protected IAuditObjectIdentifier mAuditId = null;

        protected NonDocumentRelatedMessageBase()
        {

        }

        /// <summary>
        /// Always returns exactly one id, falling back to the empty-GUID identifier when mAuditId
        /// is null, so GxPAudit's non-empty check passes.
        /// </summary>
        public IEnumerable<IAuditObjectIdentifier> GetAuditIds()
        {
            if (mAuditId == null)
                return new[] { new EmptyAuditKeyImpl() };

            return new[] { mAuditId };
        }

        public bool IsBroadcastMessage()
        {
            return false;
        }
    }
}
