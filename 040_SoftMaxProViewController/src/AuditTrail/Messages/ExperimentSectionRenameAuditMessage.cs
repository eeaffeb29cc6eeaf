/*
 * Records an experiment rename under "RenameExperiment". The current name is captured as the old
 * name at construction, so build this message before the rename takes effect.
 */
using SoftMaxPro.AuditTrail;

namespace SoftMaxPro.ViewController.AuditTrail.Messages
{
    internal class ExperimentSectionRenameAuditMessage : RenameAuditMessageBase
    {
        public ExperimentSectionRenameAuditMessage(IAuditObjectIdentifier auditObject, IExperimentSection experiment, string newName) : base(experiment.Name, newName, auditObject) { }

        public override string GetAuditMessageKey()
        {
            return "RenameExperiment";
        }
    }
}
