using System.Collections.Generic;
using System.Collections.ObjectModel;
using GALRARIX.CommonComponents.ReaderWriter;
using GALRARIX.Utilities;
using SoftMaxPro.Readers;
using SoftMaxPro.Readers.SettingsModel;
using SoftMaxPro.Readers.SettingsViewController;
using SoftMaxPro.ReaderInterface;

namespace SoftMaxPro.Readers.SettingsModel
{
    /// <summary>
    /// Selects whether a spectral sweep varies the excitation or the emission wavelength.
    /// </summary>
    public enum ExcitationEmission
    {
        ExcitationSweep,
        EmissionSweep,
        // Names the Paradigm plug-in (086) uses.
        EmExFixedEx = 3,
        ExExFixedEm = 4
    }
    
    /// <summary>
    /// Interface to Maxline settings
    /// </summary>
    public interface IMaxlineSettings : ISMPReaderSettings
    {
        ReadAreaSettings ReadAreaSettings { get; }

        MoreSettings MoreSettings { get; }

        SpeedReadSettings SpeedReadSettings { get; }

        PathCheckSettings PathCheckSettings { get; }

        AutomixSettings AutomixSettings { get; }

        MaxlineSensitivitySettings SensitivitySettings { get; }

        /// <summary>
        /// Set by UpdateCalibrateIntervalBasedOnKineticIntervals, not through a setter here.
        /// </summary>
        CalibrationIntervalType CalibrateInterval { get; }

        Collection<ReadMode> GetSupportedReadModes();

        Collection<ReadType> GetSupportedReadTypes();

        /// <summary>
        /// Only listed pairs of read mode and read type are valid together; taking each list
        /// separately can allow pairs the reader does not support.
        /// </summary>
        Collection<ReadModeAndType> GetSupportedReadModeAndTypeCombinations();

        bool IsCustomPlatesSupported { get; }

        bool IsCuvetteSupported { get; }

        bool IsPathCheckSupported { get; }

        bool IsSpeedReadSupported { get; }

        MaxlineSettingsPaneViewModel GetSettingsViewModel();
        
        /// <summary>
        /// Returns false with errorString set when the calibrate interval cannot fit the kinetic
        /// run; times are in seconds.
        /// </summary>
        bool UpdateCalibrateIntervalBasedOnKineticIntervals(out string errorString, double runTimeInSeconds,
            double intervalSeconds, double minimumInterval, double minimumIntervalCalibrateBeginning);

        bool IsReadTypeSelected(ReadType readType);

        /// <summary>
        /// Well counts of plates this reader can read.
        /// </summary>
        IEnumerable<int> GetSupportedWellNumbers();
    }
}

namespace SoftMaxPro.Readers.SettingsModel
{
    public enum CarriageSpeed
    {
        Normal,
        Slow
    }

    public enum CalibrationIntervalType
    {
        On,
        Off,
        Once,
    }
    
    /// <summary>
    /// The trailing numbers are the stored values, so reordering would change saved settings.
    /// </summary>
    public enum WellScanPattern
    {
        HorizontalLine, // 0
        VerticalLine, // 1
        Cross, // 2
        Fill, // 3
        /// <summary>
        /// Fills a rectangular region rather than the whole well.
        /// </summary>
        FillRectangel, // 4
        // Names the Paradigm plug-in (086) uses.
        FillWellStagger = 6,
        CustomMatrix = 7,
        SerpentineRow = 8,
        SerpentineColumn = 9,
        // Names the LMB plug-in (075) uses.
        Spiral = 10,
        Orbital = 11
    }
    
    /// <summary>
    /// This enum define the way to move the filter wheel.
    /// </summary>
    public enum IncreaseWheelPosition
    {
        /// <summary>
        /// Supported by all instruments, no change
        /// </summary>
        None,
        /// <summary>
        /// Supported by instruments with 2 or 4 filters. Always changes the position to the next filter
        /// </summary>
        MoveToNextFilter,
        /// <summary>
        /// Only for instruments with 6 filters, such as FM-max
        /// </summary>
        MovePositionToTwoFilter,
        /// <summary>
        /// Only for instruments with 6 filters, such as FM-max
        /// </summary>
        MovePositionToThreeFilters,
        /// <summary>
        /// Only for instruments with 6 filters, such as FM-max
        /// </summary>
        MovePositionToFourFilters,
        /// <summary>
        /// Only for instruments with 6 filters, such as FM-max
        /// </summary>
        MovePositionToFiveFilters,
        /// <summary>
        /// Only for instruments with 6 filters, such as FM-max
        /// </summary>
        MovePositionToSixFilters,
    }

    /// <summary>
    /// Only applicable for FluorMax
    /// </summary>
    public enum EmissionFilter
    {
        /// <summary>
        /// NoFilter and AutoFilter match the emission types that EmissionType reports.
        /// </summary>
        NoFilter,
        AutoFilter,
    }

    /// <summary>
    /// Only applicable for FluorMax
    /// </summary>
    public enum ReadOrder
    {
        /// <summary>
        /// Column reads all wavelengths for a column before moving on; Wavelength reads the plate
        /// once for each wavelength.
        /// </summary>
        Column,
        Wavelength,
    }
}
