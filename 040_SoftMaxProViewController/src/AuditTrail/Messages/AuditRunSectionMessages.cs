/*
 * Two read-outcome audit messages that differ only in the fixed string they pass, together with
 * the identifier and the section, to ExperimentsSectionAuditMessageBase: ReadCancelled for a
 * cancelled read and ReadInterrupted for an interrupted one.
 */
using SoftMaxPro.AuditTrail;
using DocumentModelInterface;
using SoftMaxPro.Logger;

namespace SoftMaxPro.ViewController.AuditTrail.Messages
{
    /// <summary>
    /// Read cancelled audit message
    /// </summary>
    
    internal class ReadCancelledAuditMessage : ExperimentsSectionAuditMessageBase
    {
        public ReadCancelledAuditMessage(IAuditObjectIdentifier identifier, IExperimentsChildSection section)
            : base(identifier, section, "ReadCancelled")
        {
        }
    }

    /// <summary>
    /// Read interrupted audit message
    /// </summary>
    
    internal class ReadInterruptedAuditMessage : ExperimentsSectionAuditMessageBase
    {
        public ReadInterruptedAuditMessage(IAuditObjectIdentifier identifier, IExperimentsChildSection section)
            : base(identifier, section, "ReadInterrupted")
        {
        }
    }
}
