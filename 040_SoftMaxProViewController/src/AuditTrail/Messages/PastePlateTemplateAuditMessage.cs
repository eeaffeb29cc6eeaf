/*
 * Logs a plate template paste. After the base's experiment and section names it appends them again
 * plus the template export, giving five parameters: experiment, section, experiment, section,
 * export.
 */
using System;
using SoftMaxPro.AuditTrail;

namespace SoftMaxPro.ViewController.AuditTrail.Messages
{
    internal class PastePlateTemplateAuditMessage : ExperimentsSectionAuditMessageBase
    {
        public PastePlateTemplateAuditMessage(IAuditObjectIdentifier identifier, IExperimentsChildSection section, string plateTemplateExport)
            : base(identifier, section, "PastePlateTemplate")
        {
            IExperimentSection experiment = section.ParentExperiment;
            // A missing parent experiment throws here, at construction rather than when the
            // message is read.
            if(experiment==null) throw new NullReferenceException("section.ParentExperiment");

            SetAdditionalMessages(new []
            {
                experiment.Name,
                section.Name,
                plateTemplateExport
            });
        }
    }
}
