/*
 * Records that an experiment was duplicated, under the key "DuplicateExperiment", naming both the
 * source and the copy.
 */
using System;

namespace SoftMaxPro.ViewController.AuditTrail.Messages
{
    internal class ExperimentDuplicatedAuditMessage : AuditMessageBase
    {
        private readonly IExperimentSection _expSectionToCopy;
        private readonly IExperimentSection _duplicateExperiment;

        public ExperimentDuplicatedAuditMessage(SoftMaxPro.AuditTrail.IAuditObjectIdentifier auditObjectIdentifier, IExperimentSection expSectionToCopy, IExperimentSection duplicateExperiment) : base(auditObjectIdentifier)
    	{
            // Both sections are required, so a null argument fails here rather than later, when
            // the parameters are built.
            if (expSectionToCopy == null) throw new ArgumentNullException("expSectionToCopy");
            if (duplicateExperiment == null) throw new ArgumentNullException("duplicateExperiment");

            _expSectionToCopy = expSectionToCopy;
            _duplicateExperiment = duplicateExperiment;
		}

        public override string GetAuditMessageKey()
        {
            return "DuplicateExperiment";
        }

        public override string[] GetAuditMessageParameters()
        {
            // The source name comes first and the copy second, matching the constructor's order.
            // The add message lists the new experiment first instead.
            return new string[] { _expSectionToCopy.Name, _duplicateExperiment.Name };
        }
    }
}
