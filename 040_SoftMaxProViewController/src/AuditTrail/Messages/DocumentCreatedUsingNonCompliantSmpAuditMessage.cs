/*
 * Flags a document created with a non-compliant application. It has a fixed key and passes one
 * empty-string parameter rather than an empty array, so the parameter list is never empty.
 */
using SoftMaxPro.AuditTrail;

namespace SoftMaxPro.ViewController.AuditTrail.Messages
{
    internal class DocumentCreatedUsingNonCompliantSmpAuditMessage : AuditMessageBase
    {
        public DocumentCreatedUsingNonCompliantSmpAuditMessage(IAuditObjectIdentifier section) : base(section)
        {
        }

        public override string GetAuditMessageKey()
        {
            return "DocumentCreatedUsingNonCompliantVersionOfSoftMaxPro";
        }

        public override string[] GetAuditMessageParameters()
        {
            return new[] {string.Empty};
        }
    }
}
