/*
 * Logs a changed plate template; the parameters are the experiment name, the section name and the
 * template export text given at construction.
 */
using SoftMaxPro.AuditTrail;

namespace SoftMaxPro.ViewController.AuditTrail.Messages
{
    internal class PlateSectionTemplateChangedAuditMessage : ExperimentsSectionAuditMessageBase
    {
        public PlateSectionTemplateChangedAuditMessage(IAuditObjectIdentifier identifier, IExperimentsChildSection section, string plateTemplateExport)
            : base(identifier, section, "PlateTemplateChanged")
        {
            SetAdditionalMessage(plateTemplateExport);
        }
    }
}
