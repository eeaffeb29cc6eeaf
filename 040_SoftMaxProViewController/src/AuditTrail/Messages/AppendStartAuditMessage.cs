/*
 * Audit message recording that a plate append was issued, keyed PlateAppendCommandIssued, whose
 * parameters are the experiment name and the reader details. A null section, or null or empty
 * reader details, throw ArgumentNullException.
 */
using System;
using SoftMaxPro.AuditTrail;
using DocumentModelInterface;

namespace SoftMaxPro.ViewController.AuditTrail.Messages
{
    internal class AppendStartAuditMessage : AuditMessageBase
    {
        private readonly string _readerDetails;
        private readonly IExperimentsChildSection _section;

        public AppendStartAuditMessage(string readerDetails, IAuditObjectIdentifier identifier, IExperimentsChildSection section) : base(identifier)
        {
            if (section == null) throw new ArgumentNullException("section");
            if (string.IsNullOrEmpty(readerDetails)) throw new ArgumentNullException("readerDetails");
            _section = section;
            _readerDetails = readerDetails;
        }

        public override string GetAuditMessageKey()
        {
            return "PlateAppendCommandIssued";
        }

        public override string[] GetAuditMessageParameters()
        {
            // The experiment name is read when the parameters are requested, not at construction.
            // The reader details get a leading newline character.
            return new[] { _section.ParentExperiment.Name, '\n' + _readerDetails };
        }
    }
}
