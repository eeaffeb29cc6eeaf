/*
 * Logs a section rename with three parameters: experiment name, old name, new name. The old name
 * is taken from the section when the message is built, so the message must be created before the
 * new name is applied, or both names would match.
 */
using System;
using System.Collections.Generic;
using SoftMaxPro.AuditTrail;

namespace SoftMaxPro.ViewController.AuditTrail.Messages
{
    internal class SectionRenameAuditMessage : RenameAuditMessageBase
    {
        private readonly IExperimentsChildSection _section;

        public SectionRenameAuditMessage(IAuditObjectIdentifier identifier, IExperimentsChildSection section, string newName)
            : base(section.Name, newName, identifier)
        {
            if (section == null) throw new ArgumentNullException(nameof(section));
            _section = section;
        }

        public override string GetAuditMessageKey()
        {
            return "RenameSection";
        }

        public override string[] GetAuditMessageParameters()
        {
            IExperimentSection parentExperiment = _section.ParentExperiment;

            var lst = new List<string> { parentExperiment.Name };
            lst.AddRange(base.GetAuditMessageParameters());
            return lst.ToArray();
        }
    }
}
