using System.Collections.ObjectModel;

namespace GALRARIX.FileImport.PlateFormat
{
    /// <summary>
    /// Supported TFT export formats.
    /// </summary>
    public enum ExportFormat
    {
        /// <summary>
        /// PlateFormat
        /// </summary>
        PlateFormat = 0,

        /// <summary>
        /// TimeFormat
        /// </summary>
        TimeFormat = 1,

        /// <summary>
        /// Unknown
        /// </summary>
        Unknown = 2

    }

    /// <summary>
    /// Supported TFT read types.
    /// </summary>
    public enum ReadType
    {
        /// <summary>
        /// Endpoint
        /// </summary>
        Endpoint = 0,

        /// <summary>
        /// Kinetic
        /// </summary>
        Kinetic = 1,

        /// <summary>
        /// Spectrum
        /// </summary>
        Spectrum = 2,

        /// <summary>
        /// Well scan
        /// </summary>
        WellScan = 3,

        /// <summary>
        /// Unknown
        /// </summary>
        Unknown = 4

    }

    /// <summary>
    /// Supported TFT spectrum sweep options.
    /// </summary>
    public enum SweepOptions
    {
        /// <summary>
        /// Emission sweep
        /// </summary>
        EmissionSweep = 0,

        /// <summary>
        /// Excitation sweep
        /// </summary>
        ExcitationSweep = 1
    }

    /// <summary>
    /// Provide methods to access the plate import model
    /// </summary>
    public interface ISmpPlateImportData
    {
        #region Import Information

        /// <summary>
        /// Gets the file path of the imported file
        /// </summary>
        string ImportFilePath { get; }

        /// <summary>
        /// Gets a value indicating whether the TFT file contains NaN 0 0 as plate time format (kinetic and well scan).
        /// </summary>
        bool DataContainsNaNAndErrors { get; }

        #endregion

        #region Header Properties

        /// <summary>
        /// Gets the plate name
        /// </summary>
        string PlateName { get; }

        /// <summary>
        /// Gets the file data type string as read from the import file
        /// </summary>
        string DataTypeString { get; }

        /// <summary>
        /// Gets the export format string
        /// </summary>
        string ExportFormatString { get; }

        /// <summary>
        /// Gets the read mode string
        /// </summary>
        string ReadModeString { get; }

        /// <summary>
        /// Gets the read type string
        /// </summary>
        string ReadTypeString { get; }

        /// <summary>
        /// Gets the numbers of wavelengths.
        /// </summary>
        int NumberOfWavelengths { get; }

        /// <summary>
        /// Gets the excitation/emission wavelengths, depending on read mode (absorbance/fluorescence)
        /// </summary>
        Collection<double> Wavelengths { get; }

        /// <summary>
        /// Gets the number of columns in the imported plate.
        /// </summary>
        int PlateColumns { get; }

        /// <summary>
        /// Gets the number of rows in the imported plate.
        /// </summary>
        int PlateRows { get; }

        /// <summary>
        /// Gets the number of read columns.
        /// </summary>
        int NumberOfReadColumns { get; }

        /// <summary>
        /// Gets the number of read rows.
        /// </summary>
        int NumberOfReadRows { get; }

        /// <summary>
        /// Gets the first column read by the instrument.
        /// </summary>
        int ReadAreaStartColumn { get; }

        /// <summary>
        /// Gets the first row read by the instrument.
        /// </summary>
        int ReadAreaStartRow { get; }

        /// <summary>
        /// Gets the available time points for kinetic.
        /// </summary>
        int AvailableTimePoints { get; }

        /// <summary>
        /// Gets the kinetic interval in seconds.
        /// </summary>
        int KineticIntervalInSeconds { get; }

        /// <summary>
        /// Gets the kinetic run time in seconds.
        /// </summary>
        double KineticRunTimeInSeconds { get; }

        /// <summary>
        /// Gets the number of kinetic time points read off the text file.
        /// </summary>
        int KineticTimePoints { get; }

        /// <summary>
        /// Gets the spectrum start wavelength.
        /// </summary>
        int SpectrumStartWavelength { get; }

        /// <summary>
        /// Gets the spectrum end wavelength.
        /// </summary>
        int SpectrumEndWavelength { get; }

        /// <summary>
        /// Gets the spectrum wavelength step.
        /// </summary>
        int SpectrumWavelengthStep { get; }

        /// <summary>
        /// Gets the well scan density.
        /// </summary>
        int WellScanDensity { get; }

        /// <summary>
        /// Gets the well scan fill pattern (X or Y)
        /// </summary>
        string WellScanFillPattern { get; }

        /// <summary>
        /// Gets the well scan points read off the text file
        /// </summary>
        int WellScanPoints { get; }

        /// <summary>
        /// Gets the x and y position for a well point
        /// </summary>
        void GetXYPosForWellPoint(int wellPointIndex, out int xpos, out int ypos);

        /// <summary>
        /// Gets a collection of excitation wavelengths
        /// </summary>
        Collection<double> ExcitationWavelengths { get; }

        /// <summary>
        /// Gets a collection of filter wavelengths
        /// </summary>
        Collection<double> FilterWavelengths { get; }

        /// <summary>
        /// Gets the integration time start in microseconds
        /// </summary>
        int IntegrationTimeStart { get; }

        /// <summary>
        /// Gets the flashes per read
        /// </summary>
        int FlashesPerRead { get; }

        /// <summary>
        /// Gets the sweep option (excitation or emission)
        /// </summary>
        string SweepOption { get; }

        /// <summary>
        /// Gets the cutoff option string
        /// </summary>
        string CutoffOption { get; }

        /// <summary>
        /// Gets the sweep fixed wavelength
        /// </summary>
        int SweepFixedWavelength { get; }

        /// <summary>
        /// Gets the integration time end in microseconds
        /// </summary>
        int IntegrationTimeEnd { get; }

        /// <summary>
        /// Gets the PMT setting
        /// </summary>
        string PmtSetting { get; }

        #endregion

        /// <summary>
        /// Returns the imported measurement for the specified well, type and indices
        /// </summary>
        Measurement GetImportedMeasurement(int wellRowIndex, int wellColumnIndex, int wellPointIndex, int spectralIndex, int timeIndex);
    }
}
