/*
 * Records masking or unmasking of wells or cuvettes. The key is chosen from the flag before the
 * base constructor runs. Each constructor then adds the comma-joined names of the affected items,
 * followed by the notes.
 */
using System.Collections.Generic;
using System.Linq;
using SoftMaxPro.AuditTrail;

namespace SoftMaxPro.ViewController.AuditTrail.Messages
{
    internal class MaskingChangedAuditMessage : ExperimentsSectionAuditMessageBase
    {
        public MaskingChangedAuditMessage(IAuditObjectIdentifier identifier, ICuvetteSection experimentsSection,
            bool isMasked, string notes)
            : base(identifier, experimentsSection, GetAuditKey(isMasked))
        {
            // For cuvettes, the affected set comes from the section's current selection, and an
            // empty selection is rejected.
            List<SoftMaxPro.ViewController.ViewModel.CuvetteViewModel> cuvetteViewModels =
                experimentsSection.CuvetteSet.Where(cuvette => cuvette.IsSelected).ToList();

            if (cuvetteViewModels.Count == 0) throw new System.ArgumentException("CuvetteSection has no selected cuvettes");

            // Names are joined with a bare comma, so "C1" and "C2" give "C1,C2". This is added
            // before the notes.
            SetAdditionalMessage(string.Join(",", cuvetteViewModels.Select(cuvette => cuvette.Name)));
            SetAdditionalMessage(notes);
        }

        public MaskingChangedAuditMessage(IAuditObjectIdentifier identifier, IPlateSection plateSection,
            bool isMasked, IEnumerable<string> wellNames, string notes) : base(identifier, plateSection, GetAuditKey(isMasked))
        {
            SetAdditionalMessage(string.Join(",", wellNames));
            SetAdditionalMessage(notes);
        }

        /// <summary>
        /// Static because it is called in the base-constructor argument list, before an instance
        /// exists. True gives "MaskingWells" and false gives "UnMaskingWells", for cuvettes as
        /// well.
        /// </summary>
        private static string GetAuditKey(bool isMasked)
        {
            return isMasked ? "MaskingWells" : "UnMaskingWells";
        }
    }
}
