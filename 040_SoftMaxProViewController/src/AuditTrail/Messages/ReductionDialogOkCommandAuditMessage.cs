/*
 * Logs confirmation of a reduction dialog; the parameters are the experiment name, the section
 * name and the reduction legend passed to the constructor.
 */
using SoftMaxPro.AuditTrail;

namespace SoftMaxPro.ViewController.AuditTrail.Messages
{
    internal class ReductionDialogOkCommandAuditMessage : ExperimentsSectionAuditMessageBase
    {
        public ReductionDialogOkCommandAuditMessage(IAuditObjectIdentifier identifier, IExperimentsChildSection sectionAuditObject, string reductionLegend)
            : base(identifier, sectionAuditObject, "ReductionDialogOkCommand")
        {
            SetAdditionalMessage(reductionLegend);
        }
    }
}
