using System;
using System.Collections.ObjectModel;
using GALRARIX.CommonComponents.ReaderWriter;
using GALRARIX.Utilities;
using SoftMaxPro.ReaderInterface;

namespace SoftMaxPro.Readers.SettingsModel
{

    /// <summary>
    /// Stores the settings of a SpectraMax M reader.
    /// </summary>
    public interface ISMPReaderSettings : ReaderSettingsBase, ICloneable, ISettingsCompatibility,
        ISerializableObject, IReaderExportHeaders
    {
        /// <summary>
        /// The plate the settings target; IsPlateCompatible checks other plates against these
        /// settings.
        /// </summary>
        PlateDescriptor Plate { get; set; }

        #region Timebased reading
        TimeBasedSettings TimeBasedSettings { get; set; }

        #endregion Timebased reading

        #region Wavelength

        /// <summary>
        /// Get only: callers change the wavelength settings through the returned object and never
        /// replace it.
        /// </summary>
        WavelengthSettings WavelengthSettings { get; }

        #endregion

        #region Read mode

        ReadMode ReadMode { get; set; }

        #endregion

        /// <summary>
        /// Returns the microplate group the current settings belong(ed asSMP_Common.AggregateLabwareGroup.xml).
        /// </summary>
        string MicroplateGroup { get; }

        /// <summary>
        /// Returns the Plate family name the current settings belong(ed as
        /// SMP_Common.MeasureOnly.Labware.Families.xml)
        /// </summary>
        string FamilyName { get; }

        /// <summary>
        /// Gets bool value which shows the auto cutoff state (visible/hide)
        /// </summary>
        bool IsAutoCutoff { get; }

        /// <summary>
        /// Returns the type of emission i.e No filter or Auto filter
        /// </summary>
        string EmissionType { get; }

        /// <summary>
        /// Returns the PmtGainSetting type currrently selected in the settings
        /// </summary>
        PmtSettingType PmtGainSetting { get; }

        /// <summary>
        /// Returns the Excitation Wavelength along with Excitation F/Filter selected in the settings
        /// </summary>
        string GetExcitationWavelength { get; }

        /// <summary>
        /// Returns the Lumienscence Integration Start Time currently set in the settings
        /// </summary>
        int IntegrationStartTime { get; }

        /// <summary>
        /// Returns the Luminescence Integration end time currently set in the settings
        /// </summary>
        int IntegrationStopTime { get; }

        /// <summary>
        /// This function will return the list of cutoff filter for example 435, 455, etc
        /// </summary>
        Collection<double> GetCutoffFilter();

        /// <summary>
        /// Returns the list of Pathcheck filter.
        /// </summary>
        Collection<double> GetInstalledPathCheckFilters();

        /// <summary>
        /// Getter which returns the Settings Header object.
        /// </summary>
        object GetSettingsHeader();

        /// <summary>
        /// Returns the Times a flash occur in a single read. In case of Some Maker Model this
        /// flash can be per kinetic cycle or per sweep rather than per read
        /// </summary>
        int FlashPerRead();

        /// <summary>
        /// This function will check that settings supports the provided plate type
        /// </summary>
        bool IsPlateCompatible(PlateDescriptor plateToCheck, out string error);

        /// <summary>
        /// This function checks if calibrate between reads is supported based on the reading parameters being used.
        /// </summary>
        bool IsCalibrateBetweenReadsSupported();
    }
}
