/*
 * Declares how a reader data section reports whether it has data, whether a read is running, and
 * whether copy-paste and append are allowed. It also declares a configuration object holding
 * reader settings, display options and reduction settings, each with a setter. SMPWellType lists
 * four well kinds.
 */
using DocumentModelWrapper;
using SoftMaxPro.ReaderInterface;

namespace SoftMaxPro.ViewController
{
    public interface IReaderDataSectionInfo
    {
        /// <summary>
        /// Check to see if there are error or no reader data section, can cause 3rd party data source to be pushed.
        /// </summary>
        IReaderDataSectionConfiguration GetReaderDataSectionConfiguration();

        bool HasData { get; }

        bool IsCopyPasteDataSupported();

        bool IsAnyReadInProgress();

        bool CanAppendData { get; }
    }

    public interface IReaderDataSectionConfiguration
    {
        ReaderSettingsBase CurrentReaderSettings { get; }

        /// <summary>
        /// The flag decides whether a recalculation check goes with the settings change;
        /// ISettingsContainer shares this signature.
        /// </summary>
        void SetCurrentReaderSettings(ReaderSettingsBase newDataSettings, bool isCheckRecalculateNeeded);

        DisplayModel.DisplayOptions CurrentDisplayOptions { get; }

        void SetDisplayOptions(DisplayModel.DisplayOptions newDisplayOptions);

        DataReductionSettings ReductionSettings { get; }

        void SetReductionSettings(DataReductionSettings newDataReductionSettings);

        int GetNumSpectralSamples();

        int GetNumberDataSetSamples();

        SMPWellType InstrumentSettingsWellType { get; }
    }

    public enum SMPWellType
    {
        EndpointWell,
        KineticWell,
        WellScanWell,
        Membrane
    }
}
