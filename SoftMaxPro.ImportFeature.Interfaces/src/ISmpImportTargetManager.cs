using GALRARIX.Import.Interfaces;

namespace SoftMaxPro.ImportFeature.Interfaces
{
    /// <summary>
    /// Finds the plate that imported data goes into.
    /// </summary>
    public interface ISmpImportTargetManager
    {
        /// <summary>
        /// The reason comes back in importTargetFailMessage when no plate (or not the expected one)
        /// is found.
        /// </summary>
        ISmpImportPlateDataTarget GetPlateToImport(IImportMetaData importMetaData, out string importTargetFailMessage);
    }
}
