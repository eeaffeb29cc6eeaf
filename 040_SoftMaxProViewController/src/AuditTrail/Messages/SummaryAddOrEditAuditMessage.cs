/*
 * Concrete summary message that only supplies the fixed add-or-edit key. The one-formula
 * constructor records an addition with blank original fields, and the two-formula constructor
 * records an edit.
 */
using SoftMaxPro.AuditTrail;

namespace SoftMaxPro.ViewController.AuditTrail.Messages
{
    internal class SummaryAddOrEditAuditMessage : SummaryAddOrEditAuditMessageBase
    {
        public SummaryAddOrEditAuditMessage(IAuditObjectIdentifier identifier, IExperimentsChildSection section, IFormatedFormula newFormula) : base(identifier, section, newFormula)
        {
        }

        public SummaryAddOrEditAuditMessage(IAuditObjectIdentifier identifier, IExperimentsChildSection section, IFormatedFormula originalFormula, IFormatedFormula newFormula) : base(identifier, section, originalFormula, newFormula)
        {
        }

        public override string GetAuditMessageKey()
        {
            return "AddOrEditSummaryAuditString";
        }
    }
}
