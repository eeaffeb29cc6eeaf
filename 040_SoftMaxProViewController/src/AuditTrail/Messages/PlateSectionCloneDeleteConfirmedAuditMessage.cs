/*
 * Audit message confirming deletion of a plate clone. It passes ClonePlateDeleteConfirmed, the
 * identifier and the section to ExperimentsSectionAuditMessageBase, then rejects a null clone name
 * and hands the name to SetAdditionalMessage.
 */
using System;
using SoftMaxPro.AuditTrail;
using DocumentModelInterface;

namespace SoftMaxPro.ViewController.AuditTrail.Messages
{
    internal class PlateSectionCloneDeleteConfirmedAuditMessage : ExperimentsSectionAuditMessageBase
    {
        public PlateSectionCloneDeleteConfirmedAuditMessage(IAuditObjectIdentifier sectionAuditObject, IExperimentsChildSection section, string cloneName)
            : base(sectionAuditObject, section, "ClonePlateDeleteConfirmed")
        {
            if (cloneName == null) throw new ArgumentNullException("cloneName");
            SetAdditionalMessage(cloneName);
        }
    }
}
