/*
 * Logs a stopped read under the fixed stop key; the parameters are the experiment name and the
 * section name.
 */
using SoftMaxPro.AuditTrail;

namespace SoftMaxPro.ViewController.AuditTrail.Messages
{
    internal class ReadStoppedAuditMessage : ExperimentsSectionAuditMessageBase
    {
        public ReadStoppedAuditMessage(IAuditObjectIdentifier identifier, IExperimentsChildSection section)
            : base(identifier, section, "ReadStopped")
        {
        }
    }
}
