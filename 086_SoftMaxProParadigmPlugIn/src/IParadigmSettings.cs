using GALRARIX.CommonComponents.ReaderWriter;
using GALRARIX.SoftMaxPro.CommonWpfLibrary;
using Apex.Extensibility.Interfaces;
using SoftMaxPro.Readers.SettingsModel;
using SoftMaxPro.ParadigmPlugIn.Settings;
using SoftMaxPro.ReaderInterface;
using SoftMaxPro.ParadigmPlugIn.Fluidics;


namespace SoftMaxPro.ParadigmPlugIn
{
    /// <summary>
    /// IParadigmSettings represents the settings for all Paradigm instruments.
    /// This interface adds functionality that is common to all Paradigm instruments.
    /// </summary>
    public interface IParadigmSettings : IParadigmFilterMaxReaderSettings, IMaxlineSettings
    {
        /// <summary>
        /// The settings keep a current reader model, which is swapped through
        /// SetCurrentReaderModel.
        /// </summary>
        IParadigmReaderModel GetCurrentReaderModel();
        void SetCurrentReaderModel(IParadigmReaderModel readerModel);

        /// <summary>
        /// Names of the cartridges these settings may select.
        /// </summary>
        string[] SupportedCartridges { get; set; }

        bool IsReadModelSimulated();
        /// <summary>
        /// Call this after a wavelength optimization so the settings take up its results.
        /// </summary>
        void UpdateSettingsAfterWavelengthOptimization();
        void SetReadOrder(ProcModes procModes);

        IExternalDataOperationSettings ExternalDataOperationSettings { get; }

        /// <summary>
        /// Injector sequences that belong to these settings.
        /// </summary>
        IFluidicsSettings Fluidics { get; }
        bool ShowCartridgeSelection { get; set; }
    }
}
