/*
 * Logs a plate read command with the reader's details. It checks the section but reports only the
 * experiment name, not the section name.
 */
using System;
using SoftMaxPro.AuditTrail;

namespace SoftMaxPro.ViewController.AuditTrail.Messages
{
    internal class ReadStartAuditMessage : AuditMessageBase
    {
        private readonly string _readerDetails;
        private readonly IExperimentsChildSection _section;

        public ReadStartAuditMessage(string readerDetails, IAuditObjectIdentifier identifier, IExperimentsChildSection section) : base(identifier)
        {
            if (section == null) throw new ArgumentNullException(nameof(section));
            if (string.IsNullOrEmpty(readerDetails)) throw new ArgumentNullException(nameof(readerDetails));

            _section = section;
            _readerDetails = readerDetails;
        }

        public override string GetAuditMessageKey()
        {
            return "PlateReadCommandIssued";
        }

        public override string[] GetAuditMessageParameters()
        {
            // The leading newline puts the reader details on their own line, and the experiment
            // name is read at call time.
            return new[] { _section.ParentExperiment.Name, "\n" + _readerDetails };
        }
    }
}
