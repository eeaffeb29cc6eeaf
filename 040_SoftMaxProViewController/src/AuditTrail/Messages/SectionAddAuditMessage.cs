/*
 * Logs the addition of a section to an experiment, with one public constructor per section kind.
 * The plate, note and cuvette constructors cast their argument, chain to a private constructor
 * that sets the parameters, then set their own key. The graph constructor goes straight to the
 * base and reports only the experiment name.
 */
using System;
using SoftMaxPro.AuditTrail;

namespace SoftMaxPro.ViewController.AuditTrail.Messages
{
    internal class SectionAddAuditMessage : AuditMessageBase
    {
        private readonly string _key;
        private readonly string[] _parameters;

        public SectionAddAuditMessage(IAuditObjectIdentifier experimentAuditObject, IPlateSection plateSection)
            : this(experimentAuditObject, (IExperimentsChildSection)plateSection)
        {
            _key = "AddNewPlate";
        }

        public SectionAddAuditMessage(IAuditObjectIdentifier experimentAuditObject, INoteSection noteSection)
            : this(experimentAuditObject, (IExperimentsChildSection)noteSection)
        {
            _key = "AddNoteSection";         
        }

        public SectionAddAuditMessage(IAuditObjectIdentifier experimentAuditObject, ICuvetteSection cuvetteSection)
            : this(experimentAuditObject, (IExperimentsChildSection)cuvetteSection)
        {
            _key = "AddCuvetteSection";
        }

        public SectionAddAuditMessage(IAuditObjectIdentifier identifier, IGraphSection graphSection)
            : base(identifier)
        {
            _key = "NewGraphSection";
            _parameters = new[] { graphSection.ParentExperiment.Name };
        }

        /// <summary>
        /// A null section of any of the three chained kinds ends up here and throws. The order is
        /// section name then experiment name, the reverse of the experiment-section messages.
        /// </summary>
        private SectionAddAuditMessage(IAuditObjectIdentifier experimentAuditObject, IExperimentsChildSection section) : base(experimentAuditObject)
        {
            if (section == null) throw new ArgumentNullException("section");
            _parameters = new[] { section.Name, section.ParentExperiment.Name };
        }

        public override string GetAuditMessageKey()
        {
            return _key;
        }

        public override string[] GetAuditMessageParameters()
        {
            return _parameters;
        }
    }
}
