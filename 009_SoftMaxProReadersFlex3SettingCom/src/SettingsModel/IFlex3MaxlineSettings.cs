/*
 * Declares a settings contract that combines the maxline reader settings, cloning, serialization,
 * compatibility and export-header interfaces with members for flex reads, fluidic settings,
 * minimum read time and assay-to-compound plate checks.
 */
namespace SoftMaxPro.ReadersFlex3SettingComponents.SettingsModel
{
    using SoftMaxPro.Readers.SettingsModel;

    public interface IFlex3MaxlineSettings : SoftMaxPro.Readers.SettingsModel.IMaxlineSettings, SoftMaxPro.Readers.SettingsModel.ISMPReaderSettings, SoftMaxPro.ReaderInterface.ReaderSettingsBase, System.ICloneable, 
        SoftMaxPro.Readers.SettingsModel.ISettingsCompatibility, GALRARIX.CommonComponents.ReaderWriter.ISerializableObject, 
        SoftMaxPro.ReaderInterface.IReaderExportHeaders
    {
        event System.EventHandler TransferRelatedDependenciesUpdated;

        bool IsForFlexRead { get; set; }

        FluidicSettings FluidicSettings { get; }

        bool IsFluidicUsed { get; }

        void CalculateMinimumReadTime();

        string CompoundTransferTabHeaderText();

        /// <summary>
        /// Returns whether the plates match; every implementation must assign error before
        /// returning, even on success.
        /// </summary>
        bool IsAssayPlateCompatibleWithCompoundPlate(out string error);
    }
}
