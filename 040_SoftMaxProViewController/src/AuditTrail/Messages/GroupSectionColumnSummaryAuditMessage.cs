/*
 * Records adding or editing a group column summary under the single key
 * "AddOrEditGroupColumnAuditString". One constructor takes a single formula for an add; the other
 * takes the original and edited formulas for an edit. The parameters come from the base class.
 */
using SoftMaxPro.AuditTrail;


namespace SoftMaxPro.ViewController.AuditTrail.Messages
{
    internal class GroupSectionColumnSummaryAuditMessage : SummaryAddOrEditAuditMessageBase
    {
        public GroupSectionColumnSummaryAuditMessage(IAuditObjectIdentifier identifier,
            IExperimentsChildSection section, IFormatedFormula newFormula)
            : base(identifier, section, newFormula)
        {
        }

        public GroupSectionColumnSummaryAuditMessage(IAuditObjectIdentifier identifier,
            IExperimentsChildSection section, IFormatedFormula originalFormula, IFormatedFormula editedFormula)
            : base(identifier, section, originalFormula, editedFormula)
        {
        }

        public override string GetAuditMessageKey()
        {
            return "AddOrEditGroupColumnAuditString";
        }
    }
}
