using GALRARIX.Import.Interfaces;

namespace SoftMaxPro.ImportFeature.Interfaces
{
    /// <summary>
    /// A plate that receives imported data.
    /// </summary>
    public interface ISmpImportPlateDataTarget
    {
        void SetImportedData(IImportData importedData);
    }
}
