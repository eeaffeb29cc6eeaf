/*
 * Logs the deletion of a section; the parameters are the experiment name followed by the section
 * name.
 */
using SoftMaxPro.AuditTrail;

namespace SoftMaxPro.ViewController.AuditTrail.Messages
{
    internal class SectionDeletedAuditMessage : ExperimentsSectionAuditMessageBase
    {
        public SectionDeletedAuditMessage(IAuditObjectIdentifier sectionAuditObject, IExperimentsChildSection section)
            : base(sectionAuditObject, section, "DeleteSection")
        {
        }
    }
}
