/*
 * Fills a plate data accessor with the read configuration of a Paradigm reader setting. Generate
 * wraps the accessor and the settings; Configure then clears the accessor's properties and writes
 * plate size, mixing, detector, instrument and read-type properties in a fixed order. The
 * read-type step rebuilds the emission and excitation wavelength lists held as fields, and the
 * later wavelength steps turn those lists into space-separated, invariant-culture strings. When
 * the accessor is not a plate accessor, nothing is written.
 */
using System;
using System.Collections.ObjectModel;
using System.Globalization;
using Apex.Device.Methods;
using Apex.Extensibility.Interfaces;
using GALRARIX.Utilities;
using DocumentModelInterface;
using SoftMaxPro.ParadigmPlugIn.Properties;
using SoftMaxPro.Readers;
using SoftMaxPro.Readers.SettingsModel;
using SoftMaxPro.ReaderInterface;

namespace SoftMaxPro.ParadigmPlugIn.Settings
{
    public class ConfigureAccessors
    {

        /// <summary>
        /// Null when the accessor passed in does not implement IPlateDataAccess; both Configure and
        /// AddInstrumentRuntimeInfoToAccessors check for this before writing.
        /// </summary>
        private readonly IPlateDataAccess plateDataAccess;
        private readonly ParadigmFilterMaxReaderSetting mSetting;

        /// <summary>
        /// This is the only way to create an instance, because the constructor is private.
        /// </summary>
        public static ConfigureAccessors Generate(IPlateOrCuvetteDataAccess plateOrCuvetteDataAccess,
                                                  ParadigmFilterMaxReaderSetting settings)
        {
            return new ConfigureAccessors(plateOrCuvetteDataAccess, settings);
        }

        /// <summary>
        /// The read-type step fills these lists, and ConfigureEmWavelength and
        /// ConfigureExWavelength read them. Both are replaced with new collections at the start of
        /// each read-type step, so repeated Configure calls do not accumulate entries.
        /// </summary>
        private Collection<double> emWavelengthList = new Collection<double>();
        private Collection<double> exWavelengthList = new Collection<double>();

        private ConfigureAccessors(IPlateOrCuvetteDataAccess plateOrCuvetteDataAccess,
                                  ParadigmFilterMaxReaderSetting settings)
        {
            // Any accessor that is not an IPlateDataAccess becomes null here, and Configure then
            // returns without writing anything.
            plateDataAccess = plateOrCuvetteDataAccess as IPlateDataAccess;
            mSetting = settings;
        }

        internal void Configure()
        {
            if (plateDataAccess == null)
                return;

            // Runs before any property is written, so the conditional writes below start from the
            // cleared state.
            plateDataAccess.ClearProperties();
            plateDataAccess.SetTimeIntervalIsConstant(false);
            ConfigurePlateData();
            ConfigurePreMix();
            // The spectral flag is reset to false here; for spectrum reads, ConfigureSpectrum runs
            // later in this method and sets it back to true.
            plateDataAccess.SetDataSpectral(false);
            plateDataAccess.SetDataIsFP(mSetting.ReadMode == ReadMode.FluorescencePolarization);
            mSetting.ConfigureSettingsHelper(plateDataAccess);
            ConfigurePmtSettings();
            mSetting.UpdateCustomParameters();
            AddInstrumentRuntimeInfoToAccessors();
            // C# evaluates arguments left to right, so the read-type step fills the wavelength
            // lists before ConfigureEmWavelength reads the emission list. ConfigureExWavelength
            // must also stay after the read-type step.
            ConfigureAbsSettings(ConfigureReadTypeRelatedThings(), ConfigureEmWavelength());
            ConfigureExWavelength();
        }

        private void ConfigurePreMix()
        {
            // Pre-Mix Setting
            if (mSetting.AutomixSettings.BeforeFirstReadSelected)
                plateDataAccess.SetProperty("!PreMixDuration", mSetting.AutomixSettings.BeforeFirstReadDuration);

            // The pre-mix duration is written only when pre-mix is selected, but the two on/off
            // flags are always written.
            plateDataAccess.SetProperty("!PreMixOn", mSetting.AutomixSettings.BeforeFirstReadSelected);
            plateDataAccess.SetProperty("!PreReadOn", mSetting.IsPreReadUsed);
        }

        private void ConfigurePlateData()
        {
            plateDataAccess.SetDimensions((ushort)mSetting.PlateNumberOfRows, (ushort)mSetting.PlateNumberOfColumns);
            // 0=all rows and columns.
            plateDataAccess.SetNumPointsRead(0);
        }

        private void ConfigurePmtSettings()
        {
            // Without sensitivity settings, none of the read height, reads-per-well, integration
            // or PMT properties are written.
            if (mSetting.SensitivitySettings == null)
                return;

            // Write Meas Height
            plateDataAccess.SetProperty("!ReadHeight", mSetting.ReadingHeight);

            var sensitivitySettings = mSetting.SensitivitySettings;
            if (sensitivitySettings == null)
                return;

            if (sensitivitySettings.IsFlashesPerReadEnable)
                plateDataAccess.SetProperty("!ReadsPerWell", sensitivitySettings.FlashesPerRead);

            if (sensitivitySettings.IsIntegrationTimeEnabled)
                plateDataAccess.SetProperty("!IntegrationEnd", mSetting.IntegrationStopTime);

            // The PMT gain setting is stored as its string form, not as a number.
            plateDataAccess.SetProperty("!PMTSetting", sensitivitySettings.PmtGainSetting.ToString());
        }

        /// <summary>
        /// Writes "!Wavelengths" and, for absorbance, "!ReadsPerWell". For absorbance reads other
        /// than spectrum, the list comes from the absorbance wavelength settings. Otherwise the
        /// value is the emission string passed in when the read-type step returned false, or "All"
        /// when it returned true.
        /// </summary>
        private void ConfigureAbsSettings(bool wavelengthsSet, string emWavelengthListString)
        {
            if (mSetting.ReadMode == ReadMode.Absorbance && mSetting.SpeedReadSettings != null)
            {
                // This runs after ConfigurePmtSettings, so in absorbance mode it is the later
                // write of "!ReadsPerWell": 6 with speed read and 20 without.
                plateDataAccess.SetProperty("!ReadsPerWell", mSetting.SpeedReadSettings.SpeedReadEnabled ? 6 : 20);
            }

            if (mSetting.ReadMode == ReadMode.Absorbance && mSetting.ReadType != ReadType.Spectrum)
            {
                // This local list hides the field of the same name. It stays empty, giving an
                // empty string, when the wavelength settings are not absorbance settings.
                Collection<double> emWavelengthList = new Collection<double>();
                var absWavelengthSettings = mSetting.WavelengthSettings as ParadigmAbsorbanceWavelengthSettings;
                if (absWavelengthSettings != null)
                {
                    foreach (var t in absWavelengthSettings.WavelengthList)
                    {
                        emWavelengthList.Add(t.Wavelength);
                    }
                }

                var buffer = "";
                // Joined with spaces in invariant culture, so 405 and 620.5 give "405 620.5"
                // whatever the system locale.
                for (var i = 0; i < emWavelengthList.Count; i++)
                {
                    buffer += emWavelengthList[i].ToString(CultureInfo.InvariantCulture);
                    if (i < emWavelengthList.Count - 1)
                        buffer += " ";
                }

                plateDataAccess.SetProperty("!Wavelengths", buffer);
            }
            else
            {
                // Spectrum reads always return true from the read-type step, so they take the
                // "All" branch.
                if (!wavelengthsSet)
                {
                    plateDataAccess.SetProperty("!Wavelengths", emWavelengthListString);
                }
                else
                    plateDataAccess.SetProperty("!Wavelengths", "All");
            }
        }

        /// <summary>
        /// Entries of zero (within double.Epsilon) are skipped. A skipped last entry leaves the
        /// previous separator behind, which TrimEnd removes: [485, 0] builds "485 " and writes
        /// "485". For fluorescence spectra the excitation list is empty, so an empty string is
        /// written.
        /// </summary>
        private void ConfigureExWavelength()
        {
            var exWavelength = "";
            for (var i = 0; i < exWavelengthList.Count; i++)
            {
                if (Math.Abs(exWavelengthList[i]) > double.Epsilon)
                {
                    exWavelength += exWavelengthList[i].ToString(CultureInfo.InvariantCulture);
                    if (i < exWavelengthList.Count - 1)
                        exWavelength += " ";
                }
            }
            exWavelength = exWavelength.TrimEnd();
            plateDataAccess.SetProperty("!ExWavelengths", exWavelength);
        }

        /// <summary>
        /// Joins the emission list the same way as the excitation list, writes it, and returns the
        /// same string for ConfigureAbsSettings.
        /// </summary>
        private string ConfigureEmWavelength()
        {
            var buffer = "";
            for (var i = 0; i < emWavelengthList.Count; i++)
            {
                buffer += emWavelengthList[i].ToString(CultureInfo.InvariantCulture);
                if (i < emWavelengthList.Count - 1)
                    buffer += " ";
            }

            var emWavelengthCopy = buffer = buffer.TrimEnd();

            plateDataAccess.SetProperty("!EmWavelengths", buffer);
            return emWavelengthCopy;
        }

        /// <summary>
        /// Public and guarded on its own, since it can be called without Configure. Each
        /// identification property is written only when its setting is non-null.
        /// </summary>
        public void AddInstrumentRuntimeInfoToAccessors()
        {
            if (plateDataAccess == null)
                return;

            if (mSetting.UsedInstrumentName != null)
                plateDataAccess.SetProperty("!InstrumentName", mSetting.UsedInstrumentName);

            if (mSetting.UsedInstrumentSerialNumber != null)
                plateDataAccess.SetProperty("!InstrumentSerial", mSetting.UsedInstrumentSerialNumber);

            if (mSetting.UsedMeasuringUnitName != null)
                plateDataAccess.SetProperty("!CartridgeName", mSetting.UsedMeasuringUnitName);

            if (mSetting.UsedMeasuringUnitSerialNumber != null)
                plateDataAccess.SetProperty("!CartridgeSerial", mSetting.UsedMeasuringUnitSerialNumber);

            if (mSetting.NumberOfInjectors != null)
                plateDataAccess.SetProperty("!NumberOfInjectors", mSetting.NumberOfInjectors);

            if (mSetting.InjectorSerialNumber != null)
                plateDataAccess.SetProperty("!InjectorSerial", mSetting.InjectorSerialNumber);

            if (mSetting.PlateBarcode != null)
                plateDataAccess.SetProperty("!Barcode", mSetting.PlateBarcode);

            // Injector counters come from a '|'-separated string and are written only when that
            // string is non-empty.
            if (!string.IsNullOrEmpty(mSetting.InjectorCountProperties))
                AddInjectorsInfo();
            // The filter flags are written only when the detection method supports advanced
            // wavelength selection; each one compares the selected source with
            // WavelengthSource.Filter.
            var advancedSelector = mSetting.DetectMethod as IAdvancedWavelengthSelection;
            if (advancedSelector != null)
            {
                plateDataAccess.SetProperty("!EmissionUsesFilter", advancedSelector.GetSelector().SelectedEmissionSource == WavelengthSource.Filter);
                plateDataAccess.SetProperty("!ExcitationUsesFilter", advancedSelector.GetSelector().SelectedExcitationSource == WavelengthSource.Filter);
            }
        }

        private void AddInjectorsInfo()
        {
            // Each value is looked up by name among the pieces. Injectors 1 and 2 each get a
            // volume counter and an adjusted-volume value.
            var countProperties = mSetting.InjectorCountProperties.Split('|');


            var injectorVolumeCounter = ParadigmSettings.GetCartridgeInfoString(countProperties, "TubingVolumeCounter1");
            plateDataAccess.SetProperty("!Injector1VolumeCount", injectorVolumeCounter);

            injectorVolumeCounter = ParadigmSettings.GetCartridgeInfoString(countProperties, "TubingVolumeCounter2");
            plateDataAccess.SetProperty("!Injector2VolumeCount", injectorVolumeCounter);

            var sVolAdj = ParadigmSettings.GetCartridgeInfoString(countProperties, "InjectorVolumeAdjusted1");
            plateDataAccess.SetProperty("!Injector1VolumeAdjusted", sVolAdj);

            sVolAdj = ParadigmSettings.GetCartridgeInfoString(countProperties, "InjectorVolumeAdjusted2");
            plateDataAccess.SetProperty("!Injector2VolumeAdjusted", sVolAdj);
        }

        /// <summary>
        /// Picks one configuration by read type; any other type takes the endpoint path. The bool
        /// result decides, in ConfigureAbsSettings, whether "!Wavelengths" becomes "All".
        /// </summary>
        private bool ConfigureReadTypeRelatedThings()
        {
            emWavelengthList = new Collection<double>();
            exWavelengthList = new Collection<double>();
            switch (mSetting.ReadType)
            {
                case ReadType.Kinetic:
                    return ConfigureKinetic();
                case ReadType.Spectrum:
                    return ConfigureSpectrum();
                case ReadType.WellScan:
                    return ConfigureWellScan();
                case ReadType.MembraneScan:
                    return ConfigureMembraneScan();
                default:
                    return ConfigureDefault();
            }
        }

        private bool ConfigureDefault()
        {
            // Wavelengths are set before the well data is sized. With path check, a separate
            // initializer is used for the same time and spectral sample counts.
            var returnValue = mSetting.SetWavelengthList(plateDataAccess, emWavelengthList, exWavelengthList);
            if (mSetting.IsPathCheckUsed) // set the matrix
            {
                plateDataAccess.InitializeNumericalWellDataWithPathCheck((ushort)mSetting.NumberOfTimeSamples,
                                                                         (ushort)mSetting.NumberOfSpectralSamples);

            }
            else
                plateDataAccess.InitializeNumericalWellData((ushort)mSetting.NumberOfTimeSamples, (ushort)mSetting.NumberOfSpectralSamples);
            // Endpoint data is marked untimed and labelled with the localized "Endpoint" plate
            // type.
            plateDataAccess.SetDataTimed(false);
            plateDataAccess.SetProperty("!PlateType", ReadersCommonResourceHelper.GetString("Endpoint"));
            return returnValue;

        }

        private bool ConfigureMembraneScan()
        {
            var returnValue = mSetting.SetWavelengthList(plateDataAccess, emWavelengthList, exWavelengthList);
            // Membrane scan data is sized 1 by 1 and marked as well scan; no plate type is
            // written.
            plateDataAccess.InitializeNumericalWellData(1,1);
            plateDataAccess.SetDataIsWellScan(true);
            return returnValue;
        }

        private bool ConfigureWellScan()
        {
            // The time and spectral sample counts become the two dimensions of the well data: 3
            // and 3 give a 3 by 3 layout.
            var wellRows = (ushort)mSetting.NumberOfTimeSamples;
            var wellCols = (ushort)mSetting.NumberOfSpectralSamples;
            plateDataAccess.InitializeNumericalWellData(wellRows, wellCols);
            plateDataAccess.SetDataIsWellScan(true);
            plateDataAccess.SetProperty("!PlateType", ReadersCommonResourceHelper.GetString("WellScan"));
            return mSetting.SetWavelengthList(plateDataAccess, emWavelengthList, exWavelengthList);
        }

        /// <summary>
        /// Sizes the well data as one row of spectral samples, repairs the read order, writes the
        /// sweep range and fills the wavelength lists from it. It always returns true.
        /// </summary>
        private bool ConfigureSpectrum()
        {
            var wellCols = (ushort)mSetting.NumberOfSpectralSamples;
            plateDataAccess.InitializeNumericalWellData(1, wellCols);
            // Set data Spectral to TRUE to correctly display excitation/emission correctly in Data Viewer
            plateDataAccess.SetDataSpectral(true);

            if (mSetting.DetectMethod != null)
            {
                var moreSettings = (ParadigmMoreSettings)mSetting.MoreSettings;
                // When the stored read order is not among the method's modes, it is replaced. The
                // checks run in the order EndPoint, Kinetic, Spectral and the last match wins, so
                // Spectral takes precedence, then Kinetic; with no match the order is left
                // unchanged.
                if ((mSetting.DetectMethod.AllModes & moreSettings.ReadOrder) == 0)
                {
                    if ((mSetting.DetectMethod.AllModes & ProcModes.EndPoint) != 0)
                        moreSettings.ReadOrder = ProcModes.EndPoint;

                    if ((mSetting.DetectMethod.AllModes & ProcModes.Kinetic) != 0)
                        moreSettings.ReadOrder = ProcModes.Kinetic;

                    if ((mSetting.DetectMethod.AllModes & ProcModes.Spectral) != 0)
                        moreSettings.ReadOrder = ProcModes.Spectral;
                }
            }

            var startSweep = 0d;
            var stepSweep = 0d;
            var numSweeps = 0;
            mSetting.GetSpectralWavelengthRange(out startSweep, out stepSweep, out numSweeps);

            plateDataAccess.SetProperty("!StartSweep", startSweep);
            plateDataAccess.SetProperty("!StepSweep", stepSweep);
            // The last sweep point is the start plus (count - 1) steps: start 400, step 10 and 31
            // sweeps give 700.
            plateDataAccess.SetProperty("!EndSweep", startSweep + stepSweep * (numSweeps - 1));

            // In absorbance and time-resolved modes, EmissionSweep fixes the emission value and
            // puts the sweep in the excitation list; any other type fixes the excitation value and
            // sweeps emission. Nothing is added when the settings are not the fluorescence
            // spectrum type.
            if (mSetting.ReadMode == ReadMode.Absorbance || mSetting.ReadMode == ReadMode.TimeResolved)
            {
                var maxlineFluorescenceSpectrumWavelengthSettings = mSetting.WavelengthSettings as MaxlineFluorescenceSpectrumWavelengthSettings;
                if (maxlineFluorescenceSpectrumWavelengthSettings != null)
                {
                    plateDataAccess.SetProperty("!ExFixedOn", maxlineFluorescenceSpectrumWavelengthSettings.mExcitationEmissionType != ExcitationEmission.EmissionSweep);
                    if (maxlineFluorescenceSpectrumWavelengthSettings.mExcitationEmissionType == ExcitationEmission.EmissionSweep)
                    {
                        plateDataAccess.SetProperty("!EmFixedWavelength", maxlineFluorescenceSpectrumWavelengthSettings.EmissionValue.ToString(CultureInfo.InvariantCulture));
                        emWavelengthList.Add(maxlineFluorescenceSpectrumWavelengthSettings.EmissionValue);
                        for (var j = 0; j < numSweeps; j++)
                            exWavelengthList.Add(startSweep + j * stepSweep);
                    }
                    else
                    {
                        plateDataAccess.SetProperty("!ExFixedWavelength", maxlineFluorescenceSpectrumWavelengthSettings.ExcitationValue.ToString(CultureInfo.InvariantCulture));
                        exWavelengthList.Add(maxlineFluorescenceSpectrumWavelengthSettings.ExcitationValue);
                        for (var j = 0; j < numSweeps; j++)
                            emWavelengthList.Add(startSweep + j * stepSweep);
                    }
                }
            }
            else if (mSetting.ReadMode == ReadMode.Fluorescence)
            {
                // Fluorescence adds the sweep only to the emission list, so the excitation list
                // stays empty.
                for (var j = 0; j < numSweeps; j++)
                    emWavelengthList.Add(startSweep + j * stepSweep);
            }

            plateDataAccess.SetProperty("!PlateType", ReadersCommonResourceHelper.GetString("Spectrum"));
            return true;
        }

        private bool ConfigureKinetic()
        {
            // The interval goes both to the data initializer and to SetTimeInterval, and the data
            // is marked timed.
            plateDataAccess.InitializeNumericalWellData((ushort)mSetting.NumberOfTimeSamples,
                                              (ushort)mSetting.NumberOfSpectralSamples,
                                              mSetting.TimeIntervalInSeconds);
            plateDataAccess.SetDataTimed(true);
            plateDataAccess.SetTimeInterval(mSetting.TimeIntervalInSeconds);
            plateDataAccess.SetProperty("!RunTime", mSetting.RunTimeInSeconds);
            plateDataAccess.SetProperty("!PlateType", ReadersCommonResourceHelper.GetString("Kinetic"));
            return mSetting.SetWavelengthList(plateDataAccess, emWavelengthList, exWavelengthList);
        }
    }
}
