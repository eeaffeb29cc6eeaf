using GALRARIX.Import.Interfaces;
using SoftMaxPro.ImportFeature.Interfaces;

namespace SoftMaxPro.ViewController
{
    // Helper wrapper for plate Section to receives imported data.
    // Assigning data to this interface adds the plate to the Exp. So call this only when creating a new section.
    internal class ImportPlateTarget : ISmpImportPlateDataTarget
    {
        readonly private PlateSection _plateSection;
        internal ImportPlateTarget(PlateSection plateSection)
        {
            _plateSection = plateSection;
        }

        public void SetImportedData(IImportData importedData)
        {
            // Per the note above, this adds the plate to the experiment, so it is for new sections
            // only.
            _plateSection.SetImportedData(importedData);
        }
    }
}
