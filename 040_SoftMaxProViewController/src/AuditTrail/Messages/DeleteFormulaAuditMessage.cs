/*
 * Logs a formula deletion in a section; the parameters are the experiment name, the section name,
 * then the formula name added by the constructor.
 */
using SoftMaxPro.AuditTrail;

namespace SoftMaxPro.ViewController.AuditTrail.Messages
{
    internal class DeleteFormulaAuditMessage : ExperimentsSectionAuditMessageBase
    {
        public DeleteFormulaAuditMessage(IAuditObjectIdentifier identifier, IExperimentsChildSection section, string formulaName) : base(identifier, section, "DeleteSummaryAuditString")
        {
            SetAdditionalMessage(formulaName);
        }
    }
}
