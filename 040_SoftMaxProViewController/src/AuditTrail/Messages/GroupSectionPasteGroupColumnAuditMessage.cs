/*
 * Records pasting a column into a group section under "PasteGroupColumn". It uses the same three
 * parameters in the same order as the cut-or-delete message: column, experiment name, then section
 * name.
 */
using System;
using SoftMaxPro.AuditTrail;

namespace SoftMaxPro.ViewController.AuditTrail.Messages
{
    internal class GroupSectionPasteGroupColumnAuditMessage : AuditMessageBase
    {
        private readonly IExperimentsChildSection _groupSection;
        private readonly string _columnName;

        public GroupSectionPasteGroupColumnAuditMessage(IAuditObjectIdentifier auditObjectIdentifier, IExperimentsChildSection groupSection, string columnName) : base(auditObjectIdentifier)
	    {
            if (groupSection == null) throw new ArgumentNullException("groupSection");
            if (columnName == null) throw new ArgumentNullException("columnName");

            _groupSection = groupSection;
            _columnName = columnName;
	    }

        public override string GetAuditMessageKey()
        {
            return "PasteGroupColumn";
        }

        public override string[] GetAuditMessageParameters()
        {
            // The experiment name is reached through the section's parent at request time.
            return new[] { _columnName, _groupSection.ParentExperiment.Name, _groupSection.Name };
        }
    }
}
