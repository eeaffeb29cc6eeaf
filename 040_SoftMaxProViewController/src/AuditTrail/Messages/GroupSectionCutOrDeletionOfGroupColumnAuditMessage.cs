/*
 * Records cutting or deleting a column of a group section under "CutOrDeletionOfGroupColumn". The
 * section and the column name are both required at construction.
 */
using System;
using SoftMaxPro.AuditTrail;

namespace SoftMaxPro.ViewController.AuditTrail.Messages
{
    internal class GroupSectionCutOrDeletionOfGroupColumnAuditMessage : AuditMessageBase
    {
        private readonly IExperimentsChildSection _groupSection;
        private readonly string _columnName;

        public GroupSectionCutOrDeletionOfGroupColumnAuditMessage(IAuditObjectIdentifier auditObjectIdentifier, IExperimentsChildSection groupSection, string columnName)
            : base(auditObjectIdentifier)
        {
            if (groupSection == null) throw new ArgumentNullException("groupSection");
            if (columnName == null) throw new ArgumentNullException("columnName");

            _groupSection = groupSection;
            _columnName = columnName;
        }

        public override string GetAuditMessageKey()
        {
            return "CutOrDeletionOfGroupColumn";
        }

        public override string[] GetAuditMessageParameters()
        {
            // The order is column name, parent experiment name, then section name. The experiment
            // is reached through the section's parent each time the parameters are requested.
            return new[] { _columnName, _groupSection.ParentExperiment.Name, _groupSection.Name };
        }
    }
}
