/*
 * Logs a reference read command. Like the plate read message, it reports the experiment name and
 * the reader details but not the section's own name.
 */
using System;
using SoftMaxPro.AuditTrail;

namespace SoftMaxPro.ViewController.AuditTrail.Messages
{
    internal class RefReadStartAuditMessage : AuditMessageBase
    {
        private readonly IExperimentsChildSection _section;
        private readonly string _readerDetails;

        public RefReadStartAuditMessage(IAuditObjectIdentifier identifier, IExperimentsChildSection section, string readerDetails) : base(identifier)
        {
            if (section == null) throw new ArgumentNullException(nameof(section));
            if (string.IsNullOrEmpty(readerDetails)) throw new ArgumentNullException(nameof(readerDetails));

            _section = section;
            _readerDetails = readerDetails;
        }

        public override string GetAuditMessageKey()
        {
            return "RefReadCommandIssued";
        }

        public override string[] GetAuditMessageParameters()
        {
            IExperimentSection exp = _section.ParentExperiment;
            // The details get a leading newline so they start on a separate line, and the
            // experiment is looked up when the parameters are requested.
            return new[] { exp.Name, "\n" + _readerDetails };
        }
    }
}
