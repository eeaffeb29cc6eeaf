/*
 * Records the deletion of an experiment under the key "DeleteExperiment", with the experiment's
 * name as the single parameter.
 */
using System;

namespace SoftMaxPro.ViewController.AuditTrail.Messages
{
    internal class ExperimentDeleteAuditMessage : AuditMessageBase
    {
        private readonly IExperimentSection _sectionToBeRemoved;

        public ExperimentDeleteAuditMessage(SoftMaxPro.AuditTrail.IAuditObjectIdentifier auditObjectIdentifier, IExperimentSection sectionToBeRemoved) : base(auditObjectIdentifier)
    	{
            if (sectionToBeRemoved == null) throw new ArgumentNullException("sectionToBeRemoved");

            _sectionToBeRemoved = sectionToBeRemoved;
	    }

        public override string GetAuditMessageKey()
        {
            return "DeleteExperiment";
        }

        public override string[] GetAuditMessageParameters()
        {
            // The name is read from the stored section at request time, not captured when the
            // message is built.
            return new string[] { _sectionToBeRemoved.Name };
        }
    }
}
