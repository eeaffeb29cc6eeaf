/*
 * Logs the deletion of a clone from a section; the parameters are the experiment name, the section
 * name and the clone's name.
 */
using SoftMaxPro.AuditTrail;

namespace SoftMaxPro.ViewController.AuditTrail.Messages
{
    internal class PlateSectionCloneDeletedAuditMessage : ExperimentsSectionAuditMessageBase
    {
        public PlateSectionCloneDeletedAuditMessage(IAuditObjectIdentifier identifier, IExperimentsChildSection sectionAuditObject, string cloneName)
            : base(identifier, sectionAuditObject, "DeleteClone")
        {
            SetAdditionalMessage(cloneName);
        }
    }
}
