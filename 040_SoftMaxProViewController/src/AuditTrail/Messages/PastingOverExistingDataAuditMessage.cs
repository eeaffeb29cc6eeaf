/*
 * Records pasting over existing data in any experiment child section, under the fixed key
 * "PastingOverExistingData" with no extra text.
 */
using SoftMaxPro.AuditTrail;

namespace SoftMaxPro.ViewController.AuditTrail.Messages
{
    internal class PastingOverExistingDataAuditMessage : ExperimentsSectionAuditMessageBase
    {
        public PastingOverExistingDataAuditMessage(IAuditObjectIdentifier identifier, IExperimentsChildSection experimentsSection) : base(identifier, experimentsSection, "PastingOverExistingData") { }
    }
}
