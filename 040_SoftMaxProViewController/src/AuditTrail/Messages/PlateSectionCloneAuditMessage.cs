/*
 * Records cloning a plate section under "ClonePlate", with the clone's new name added as extra
 * text.
 */
using SoftMaxPro.AuditTrail;

namespace SoftMaxPro.ViewController.AuditTrail.Messages
{
    internal class PlateSectionCloneAuditMessage : ExperimentsSectionAuditMessageBase
    {
        public PlateSectionCloneAuditMessage(IAuditObjectIdentifier identifier, IPlateSection section, string newCloneName) : base(identifier, section, "ClonePlate")
        {
            SetAdditionalMessage(newCloneName);
        }
    }
}
