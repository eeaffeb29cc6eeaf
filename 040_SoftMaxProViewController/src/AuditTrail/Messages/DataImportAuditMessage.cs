/*
 * Records a data import into a plate section, with three parameters in this order: the import
 * source text, the parent experiment's name and the plate section's name.
 */
using SoftMaxPro.AuditTrail;

namespace SoftMaxPro.ViewController.AuditTrail.Messages
{
    internal class DataImportAuditMessage : AuditMessageBase
    {
        private readonly IPlateSection _plateSection;
        private readonly string _importSourceInformation;

        public DataImportAuditMessage(IAuditObjectIdentifier auditObjectIdentifier, IPlateSection plateSection, string importSourceInformation) : base(auditObjectIdentifier)
        {
            if (plateSection == null) throw new System.ArgumentNullException(nameof(plateSection));
            if (importSourceInformation == null) throw new System.ArgumentNullException(nameof(importSourceInformation));

            _plateSection = plateSection;
            _importSourceInformation = importSourceInformation;
        }

        public override string GetAuditMessageKey()
        {
            return "FileImported";
        }

        public override string[] GetAuditMessageParameters()
        {
            // The parent experiment is read when the parameters are requested, not at
            // construction, so a section renamed in between is reported with its current names.
            var exp = _plateSection.ParentExperiment;
            return new[]
            {
                _importSourceInformation,
                exp.Name,
                _plateSection.Name
            };
        }
    }

}
