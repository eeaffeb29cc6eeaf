/*
 * Logs that existing data in a section was deleted; the parameters are just the experiment name
 * and the section name, with no extra values.
 */
using SoftMaxPro.AuditTrail;

namespace SoftMaxPro.ViewController.AuditTrail.Messages
{
    internal class ExistingDataDeletedAuditMessage : ExperimentsSectionAuditMessageBase
    {
        public ExistingDataDeletedAuditMessage(IAuditObjectIdentifier sectionAuditObject, IExperimentsChildSection dataSection): base(sectionAuditObject, dataSection, "ExistingDataDeleted")
        {
            
        }
    }
}
