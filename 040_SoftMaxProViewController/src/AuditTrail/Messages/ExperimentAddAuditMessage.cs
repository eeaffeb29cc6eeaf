/*
 * Records the creation of a new experiment copied from an existing one, under the key
 * "NewExperiment". Both experiments must be non-null at construction. Their names are read only
 * when the parameters are requested.
 */
using System;

namespace SoftMaxPro.ViewController.AuditTrail.Messages
{
    internal class ExperimentAddAuditMessage : AuditMessageBase
    {
        private readonly IExperimentSection _experimentCopied;
        private readonly IExperimentSection _newExperiment;

        public ExperimentAddAuditMessage(SoftMaxPro.AuditTrail.IAuditObjectIdentifier auditObjectIdentifier,
            IExperimentSection experimentCopied,
            IExperimentSection newExperiment) : base(auditObjectIdentifier)
        {
            if (experimentCopied == null) throw new ArgumentNullException("experimentCopied");
            if (newExperiment == null) throw new ArgumentNullException("newExperiment");

            _experimentCopied = experimentCopied;
            _newExperiment = newExperiment;
        }

        public override string GetAuditMessageKey()
        {
            return "NewExperiment";
        }

        public override string[] GetAuditMessageParameters()
        {
            // The order matters to the message text: the new experiment's name comes first and the
            // source's second, the reverse of the constructor's argument order.
            return new string[] { _newExperiment.Name, _experimentCopied.Name };
        }
    }
}
