/*
 * Audit message confirming that new data will be appended to a section that already holds data.
 * The constructor overload picks the key from the section type: a plate section gives
 * AppendingExistingPlateData, and a cuvette section gives AppendingExistingCuvetteData.
 */
using System;
using SoftMaxPro.AuditTrail;
using DocumentModelInterface;

namespace SoftMaxPro.ViewController.AuditTrail.Messages
{
    internal class ExistingDataAppendConfirmedAuditMessage : AuditMessageBase
    {
        private readonly IExperimentsChildSection _section;
        private readonly string _key;

        public ExistingDataAppendConfirmedAuditMessage(IAuditObjectIdentifier experimentSectionAuditObject, IPlateSection section)
            : base(experimentSectionAuditObject)
        {
            // Both overloads store the section as IExperimentsChildSection and reject null with
            // ArgumentNullException.
            if (section == null) throw new ArgumentNullException("section");
            _section = section;
            _key = "AppendingExistingPlateData";

        }
        public ExistingDataAppendConfirmedAuditMessage(IAuditObjectIdentifier experimentSectionAuditObject, ICuvetteSection section)
            : base(experimentSectionAuditObject)
        {
            if (section == null) throw new ArgumentNullException("section");
            _section = section;
            _key = "AppendingExistingCuvetteData";
        }

        public override string GetAuditMessageKey()
        {
            return _key;
        }

        /// <summary>
        /// The experiment and section names are read at call time, so they reflect any rename made
        /// after construction.
        /// </summary>
        public override string[] GetAuditMessageParameters()
        {
            var experiment = _section.ParentExperiment;
            return new [] {experiment.Name, _section.Name};
        }
    }
}
