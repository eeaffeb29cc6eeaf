/*
 * Logs the start of a read in a section; the parameters are the experiment name and the section
 * name only.
 */
using SoftMaxPro.AuditTrail;

namespace SoftMaxPro.ViewController.AuditTrail.Messages
{
    internal class ReadStartedAuditMessage : ExperimentsSectionAuditMessageBase
    {
        public ReadStartedAuditMessage(IAuditObjectIdentifier sectionAuditObject, IExperimentsChildSection section) : base(sectionAuditObject, section, "StartRead")
        {
        }
    }
}
