/*
 * Records duplicating an experiment child section under "DuplicateSection". The original goes to
 * the base class, and the copy's name, read once at construction, is added as extra text.
 */
using System;
using SoftMaxPro.AuditTrail;

namespace SoftMaxPro.ViewController.AuditTrail.Messages
{
    internal class SectionDuplicatedAuditMessage : ExperimentsSectionAuditMessageBase
    {
        public SectionDuplicatedAuditMessage(IAuditObjectIdentifier auditObjectIdentifier, IExperimentsChildSection original, IExperimentsChildSection duplicated)
            : base(auditObjectIdentifier, original, "DuplicateSection")
        {
            if (duplicated == null) throw new ArgumentNullException("duplicated");
            SetAdditionalMessage(duplicated.Name);
        }
    }
}
