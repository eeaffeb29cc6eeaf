/*
 * Records that the user confirmed replacing existing data in a plate or cuvette section. The
 * section's type picks the constructor overload, and the overload fixes the key as
 * "ReplacingExistingPlateData" or "ReplacingExistingCuvetteData". Both overloads store the section
 * under its shared child-section interface.
 */
using System;
using SoftMaxPro.AuditTrail;

namespace SoftMaxPro.ViewController.AuditTrail.Messages
{
    internal class ExistingDataReplaceConfirmedAuditMessage : AuditMessageBase
    {
        private readonly IExperimentsChildSection _section;
        private readonly string _key;

        public ExistingDataReplaceConfirmedAuditMessage(IAuditObjectIdentifier experimentSectionAuditObject, IPlateSection section) : base(experimentSectionAuditObject)
        {
            if (section == null) throw new ArgumentNullException("section");

            _section = section;
            _key = "ReplacingExistingPlateData";
        }

        public ExistingDataReplaceConfirmedAuditMessage(IAuditObjectIdentifier experimentSectionAuditObject, ICuvetteSection section) : base(experimentSectionAuditObject)
        {
            if (section == null) throw new ArgumentNullException("section");

            _section = section;
            _key = "ReplacingExistingCuvetteData";
        }

        public override string GetAuditMessageKey()
        {
            return _key;
        }

        public override string[] GetAuditMessageParameters()
        {
            // Both names are looked up only when the parameters are requested: the experiment name
            // first, then the section name.
            var experimentSection = _section.ParentExperiment;
            return new[] { experimentSection.Name, _section.Name };
        }
    }
}
