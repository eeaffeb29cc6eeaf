using System;
using System.Collections.Generic;
using SoftMaxPro.AuditTrail;

namespace SoftMaxPro.ViewController.AuditTrail.Messages
{
    /// <summary>
    /// Records a summary formula pasted into a section, implementing the audit contract directly.
    /// It reports the single identifier passed in and is not broadcast. It builds its parameters on
    /// request as formula name, target experiment name and the name of the section the formula was
    /// copied from.
    /// </summary>
    internal class SummaryPasteAuditMessage : IAuditMessage
    {
        private readonly IAuditObjectIdentifier _identifier;
        private readonly IExperimentsChildSection _section;
        private readonly string _sectionCopiedFromName;
        private readonly string _formulaName;

        public SummaryPasteAuditMessage(IAuditObjectIdentifier identifier, IExperimentsChildSection section, string sectionCopiedFromName, string formulaName) 
        {
            if (section == null) throw new ArgumentNullException("section");
            // The section and the source name must not be null; the formula name is stored
            // unchecked.
            if (sectionCopiedFromName == null) throw new ArgumentNullException("sectionCopiedFromName");
            _identifier = identifier;
            _section = section;
            _sectionCopiedFromName = sectionCopiedFromName;
            _formulaName = formulaName;
        }

        public string GetAuditMessageKey()
        {
            return "PasteSummary";
        }

        public string[] GetAuditMessageParameters()
        {
            return new[]{_formulaName, _section.ParentExperiment.Name, _sectionCopiedFromName};
        }


        public IEnumerable<IAuditObjectIdentifier> GetAuditIds()
        {
            return new[] { _identifier };
        }

        public bool IsBroadcastMessage()
        {
            return false;
        }
    }
}
