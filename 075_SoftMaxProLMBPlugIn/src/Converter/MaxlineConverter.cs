/*
 * Turns settings saved for an older reader family into settings for this LMB reader. The converter
 * is itself the target settings object: ExtractValuesFromMaxlineSettings fills it group by group
 * from the source IMaxlineSettings and returns it. Each step reads the source and also values that
 * earlier steps wrote, such as the cartridge, the selected method, the time-based settings and the
 * detection method, so the order of the steps carries the dependencies. Steps trap their own
 * exceptions, set mConvertErrorOccured for failures and append lines to mConvertError for values
 * that could not be carried over, so one failing group leaves the others converted. Wavelength and
 * kinetic values are also checked against, or written into, the detection method's parameters.
 */
namespace SoftMaxPro.LMBPlugIn.Converter
{
    using Apex.Device;
    using Apex.Extensibility;
    using Apex.Extensibility.Device;
    using Apex.Extensibility.Interfaces;
    using SoftMaxPro.LMBPlugIn.Properties;
    using SoftMaxPro.LMBPlugIn.Settings;
    using SoftMaxPro.ParadigmPlugIn;
    using SoftMaxPro.ParadigmPlugIn.Settings;
    using SoftMaxPro.ParadigmPlugIn.Utilities;
    using SoftMaxPro.PlateLibrary;
    using SoftMaxPro.Readers.SettingsModel;
    using SoftMaxPro.ReaderInterface;
    using System;
    using System.Collections.Generic;
    using System.Diagnostics;
    using System.Globalization;
    using System.Linq;
    using ResourceText = Nordanix.ResourceReader.Resources;

    /// <summary>
    /// Class to convert Maxline configuration file to new format
    /// </summary>
    internal class MaxlineConverter : LMBSettings
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="MaxlineConverter"/> class
        /// </summary>
        public MaxlineConverter()
        {
        }

        /// <summary>
        ///  Initializes a new instance of the <see cref="MaxlineConverter"/> class
        /// </summary>
        /// <param name="settings">settings to copy device info from</param>
        public MaxlineConverter(ILMBSettings settings)
            : base(settings)
        {
        }

        /// <summary>
        /// Extract the settings values from a marksman reader being present to this reader
        /// </summary>
        /// <param name="maxlineSettings">settings to copy from</param>
        /// <returns>converted settings</returns>
        public ILMBSettings ExtractValuesFromMaxlineSettings(IMaxlineSettings maxlineSettings)
        {
            // mConvertError collects one CRLF-terminated line per note. DetectMethod starts null,
            // so steps that run before ExtractMaxlineMethod skip their detection method checks and
            // writes.
            this.mConvertError = string.Empty;
            this.IsLoadedFromDisk = true;
            this.DetectMethod = null;
            // The order matters. The read type step picks the cartridge that the read mode step
            // tests against "MONO". The read mode step picks the method that the wavelength,
            // sensitivity and method steps branch on. ExtractMaxlineMethod creates the
            // DetectMethod that wavelength extraction writes into. Bandwidth reads the wavelengths
            // just set, and the automix and more settings steps read TimeBasedSettings.
            try
            {
                this.ExtractMaxlineReadType(maxlineSettings);
                this.ExtractMaxlineReadMode(maxlineSettings);
                this.ExtractMaxlinePlate(maxlineSettings);
                this.ExtractMaxlineAutoImportMicroplate();
                this.ExtractMaxlineReadAreaSettings(maxlineSettings);
                this.ExtractMaxlineTimeBasedSettings(maxlineSettings);
                this.ExtractMaxlineMethod();
                this.ExtractMaxlineWavelength(maxlineSettings);
                this.ExtractMaxlineBandwidthSettings();
                this.ExtractMaxlineAutomixSettings(maxlineSettings);
                this.ExtractMaxlineSensitivitySettings(maxlineSettings);
                this.ExtractMaxlineMoreSettings(maxlineSettings);
                this.ExtractMaxlinePathCheckSettings(maxlineSettings);
                this.ExtractMaxlineOtherSettings(maxlineSettings);
                this.ExtractMaxlineSetMethod();
                // Runs the time-based step a second time, now that ExtractMaxlineSetMethod has
                // built DetectMethod. The kinetic interval and cycle checks and the well scan grid
                // use the detection method only when it is not null, and on the earlier pass it
                // had been cleared.
                this.ExtractMaxlineTimeBasedSettings(maxlineSettings);
            }
            catch (Exception ex)
            {
                // Reached only by an exception that a step does not trap itself. It is traced and
                // flagged but adds nothing to mConvertError, and the partly filled object is still
                // returned.
                this.mConvertErrorOccured = true;
                Trace.WriteLine("Convert Error: " + ex.Message);
            }

            this.IsLoadedFromDisk = true;
            return this;
        }

        /// <summary>
        /// Convert bandwidth settings
        /// </summary>
        private void ExtractMaxlineBandwidthSettings()
        {
            // Derives bandwidth from the WavelengthSettings chosen by ExtractMaxlineWavelength, so
            // it has to follow that step. A failure is flagged and traced only, with no line in
            // mConvertError.
            try
            {
                this.SetBandwidthSettings(this.WavelengthSettings);
            }
            catch (Exception ex)
            {
                this.mConvertErrorOccured = true;
                Trace.WriteLine("Convert Error setting Bandwidth: " + ex.Message);
            }
        }

        /// <summary>
        /// Convert the method to the new format
        /// </summary>
        private void ExtractMaxlineSetMethod()
        {
            try
            {
                // Builds a new detection method from the now converted cartridge, method,
                // wavelength and sensitivity values, replacing the one from ExtractMaxlineMethod.
                // It then derives layout and labware from the same settings for the protocol
                // setup.
                this.DetectMethod = this.ParadigmReader.CreateDetectionMethod(this.SelectedCartridge, this);
                var layout = LayoutUtil.CreateLayout(this);
                var labware = LabwareUtil.CreateLabware((ParadigmPlateDescriptorSettings)this.Plate, this);
                // Protocol setup has its own try, so a failure there is traced and flagged while
                // the shaking duration below is still applied. The using block disposes the
                // LMBRead right after setup.
                try
                {
                    using (LMBRead read = new LMBRead((ParadigmReader)this.ParadigmReader, this, null))
                    {
                        read.SetupProtocol(this.DetectMethod, labware, layout);
                    }
                }
                catch (Exception setupEx)
                {
                    this.mConvertErrorOccured = true;
                    Trace.WriteLine("Convert Error setting Method: " + setupEx.Message);
                }

                // Use the Shaking.Duration parameter to apply the Between Read settings in the plugin
                if (this.AutomixSettings as ParadigmKineticAutomixSettings is Readers.SettingsModel.KineticAutomixSettings kineticAotomixSettings)
                {
                    // Applies only when the automix settings are the kinetic type made by
                    // ExtractMaxlineKineticAutomixSettings, which is why the automix step runs
                    // earlier. The one shaking duration carries the between-reads time: with
                    // between reads selected and a duration of 5 it becomes 5, and when not
                    // selected it becomes 0 whatever duration was stored.
                    if (kineticAotomixSettings.BetweenReadsSelected)
                    {
                        this.DetectMethod.Shaking.Duration.Value = kineticAotomixSettings.BetweenReadsDuration;
                    }
                    else
                    {
                        this.DetectMethod.Shaking.Duration.Value = 0;
                    }
                }
            }
            catch (Exception ex)
            {
                // A failure outside protocol setup, for example in creating the method, layout or
                // labware, also adds a user-facing line formatted as caption, colon, message.
                this.mConvertErrorOccured = true;
                Trace.WriteLine(Resources.ConvertErrorSettingDetectionMethod + ": " + ex.Message);
                this.mConvertError += string.Format(CultureInfo.CurrentCulture, "{0}: {1}\r\n", Resources.ConvertErrorSettingDetectionMethod, ex.Message);
            }
        }

        /// <summary>
        /// Extract Other settings
        /// </summary>
        /// <param name="maxlineSettings">settings to copy from</param>
        private void ExtractMaxlineOtherSettings(IMaxlineSettings maxlineSettings)
        {
            try
            {
                // Calibration interval is copied from any source. Reading height comes only from
                // FilterMax/Paradigm reader settings, and fluidics support only when the source is
                // itself LMB settings, so other sources leave this object's values as they were.
                this.CalibrateInterval = maxlineSettings.CalibrateInterval;
                if (maxlineSettings as ParadigmFilterMaxReaderSetting != null)
                {
                    this.ReadingHeight = (maxlineSettings as ParadigmFilterMaxReaderSetting).ReadingHeight;
                }

                if (maxlineSettings as ILMBSettings != null)
                {
                    this.Fluidics.IsSupported = (maxlineSettings as ILMBSettings).Fluidics.IsSupported;
                }
            }
            catch (Exception ex)
            {
                this.mConvertErrorOccured = true;
                Trace.WriteLine(Resources.ConvertErrorSettingOther + ": " + ex.Message);
                this.mConvertError += string.Format(CultureInfo.CurrentCulture, "{0}: {1}\r\n", Resources.ConvertErrorSettingOther, ex.Message);
            }
        }

        /// <summary>
        /// Convert Path check settings
        /// </summary>
        /// <param name="maxlineSettings">settings to copy from</param>
        private void ExtractMaxlinePathCheckSettings(IMaxlineSettings maxlineSettings)
        {
            try
            {
                // With no path check block in the source, this object's path check settings stay
                // as they were and no note is added.
                if (maxlineSettings.PathCheckSettings == null)
                {
                    return;
                }

                // The reference is forced to water constant/cuvette below whatever the source
                // held. The note is added only when the source used the other reference, and it
                // does not set mConvertErrorOccured.
                if (maxlineSettings.PathCheckSettings.IsWaterConstOrCuvetteRef == false)
                {
                    this.mConvertError += string.Format(CultureInfo.CurrentCulture, "{0}\r\n", Resources.ConvertErrorReferenceChangedToWaterConstant);
                }

                this.PathCheckSettings.IsPathCheckSelected = maxlineSettings.PathCheckSettings.IsPathCheckSelected;
                this.PathCheckSettings.IsWaterConstOrCuvetteRef = true;
            }
            catch (Exception ex)
            {
                this.mConvertErrorOccured = true;
                Trace.WriteLine(Resources.ConvertErrorSettingPathCheck + ": " + ex.Message);
                this.mConvertError += string.Format(CultureInfo.CurrentCulture, "{0}: {1}\r\n", Resources.ConvertErrorSettingPathCheck, ex.Message);
            }
        }

        /// <summary>
        /// Extract more settings
        /// </summary>
        /// <param name="maxlineSettings">settings to copy from</param>
        private void ExtractMaxlineMoreSettings(IMaxlineSettings maxlineSettings)
        {
            try
            {
                // Replaces the more settings with a new object bound to the DetectMethod current
                // at this point, the one created by ExtractMaxlineMethod.
                this.MoreSettings = new ParadigmMoreSettings();
                (this.MoreSettings as ParadigmMoreSettings).DetectionMethod = this.DetectMethod;
                (this.MoreSettings as ParadigmMoreSettings).ShowOptimizationDialogIsSupported = true;
                // The optimization dialog choice is copied only when the source is itself a
                // MaxlineConverter with Paradigm more settings. The value goes both to the new
                // more settings and to this object's ShowOptimizationDialog.
                if ((maxlineSettings as MaxlineConverter)?.MoreSettings as ParadigmMoreSettings is ParadigmMoreSettings settings)
                {
                    (this.MoreSettings as ParadigmMoreSettings).ShowOptimizationDialog = ShowOptimizationDialog = settings.ShowOptimizationDialog;
                }

                // Read order starts at Row. If the new object has no read order list, one offering
                // only Row is created. Later choices are kept only if that list contains them, and
                // a final fallback takes the first list entry.
                this.MoreSettings.IsSpeedReadEnabled = maxlineSettings.MoreSettings.IsSpeedReadEnabled;
                this.MoreSettings.IsReadOrderDisplayed = true;
                (this.MoreSettings as ParadigmMoreSettings).ReadOrder = ProcModes.Row;
                if ((this.MoreSettings as ParadigmMoreSettings).ReadOrderItems == null)
                {
                    (this.MoreSettings as ParadigmMoreSettings).ReadOrderItems = new Dictionary<string, ProcModes>();
                    (this.MoreSettings as ParadigmMoreSettings).ReadOrderItems.Add(Resources.Row, ProcModes.Row);
                }

                // Settling time and attenuation cannot be carried over. Each produces a note in
                // mConvertError without setting the failure flag, and the rest of the more
                // settings still convert.
                if (maxlineSettings.MoreSettings.IsSettlingTimeOn)
                {
                    this.mConvertError += string.Format(CultureInfo.CurrentCulture, "{0}: {1}\r\n", Resources.ConverterrorSettingMoreSettings, Resources.SettlingTimeOnButNotSupported);
                }

                if ((maxlineSettings.MoreSettings is ParadigmMoreSettings) && (maxlineSettings.MoreSettings as ParadigmMoreSettings).Attenuation)
                {
                    this.mConvertError += string.Format(CultureInfo.CurrentCulture, "{0}: {1}\r\n", Resources.ConverterrorSettingMoreSettings, Resources.AttenuationIsOnButNotSupported);
                }

                // chose ReadOrder based on MaxLine read area
                if (this.TimeBasedSettings as ParadigmWellScanSettings != null)
                {
                    // A vertical-line well scan reads by column, and other well scan patterns keep
                    // Row. The spectrum branch sets Well without checking the list; if Well is not
                    // offered, the fallback further down replaces it.
                    if ((this.TimeBasedSettings as ParadigmWellScanSettings).SelectedPattern == Readers.SettingsModel.WellScanPattern.VerticalLine)
                    {
                        (this.MoreSettings as ParadigmMoreSettings).ReadOrder = ProcModes.Column;
                    }
                }
                else if (this.TimeBasedSettings as MaxlineSpectrumSettings != null)
                {
                    (this.MoreSettings as ParadigmMoreSettings).ReadOrder = ProcModes.Well;
                }
                else if (((maxlineSettings.ReadAreaSettings.StartingWell == maxlineSettings.ReadAreaSettings.EndingWell) && ((this.WavelengthSettings.NumberOfSpectralSamples <= 1) || (this.TimeBasedSettings as ParadigmKineticSettings == null))) == false)
                {
                    // Reached when the area spans more than one well, or one well read kinetically
                    // with several spectral samples. Column is chosen when the area spans fewer
                    // columns than rows: A1 to H2 gives a column span of 1 against a row span of
                    // 7, so Column if offered, while A1 to B12 gives 11 against 1, so Row. A
                    // single well otherwise gets Well.
                    if (maxlineSettings.ReadAreaSettings.EndingWell.ColumnIndex - maxlineSettings.ReadAreaSettings.StartingWell.ColumnIndex < maxlineSettings.ReadAreaSettings.EndingWell.RowIndex - maxlineSettings.ReadAreaSettings.StartingWell.RowIndex
                    && (this.MoreSettings as ParadigmMoreSettings).ReadOrderItems.ContainsValue(ProcModes.Column))
                    {
                        (this.MoreSettings as ParadigmMoreSettings).ReadOrder = ProcModes.Column;
                    }
                    else if ((this.MoreSettings as ParadigmMoreSettings).ReadOrderItems.ContainsValue(ProcModes.Row))
                    {
                        (this.MoreSettings as ParadigmMoreSettings).ReadOrder = ProcModes.Row;
                    }
                }
                else
                {
                    (this.MoreSettings as ParadigmMoreSettings).ReadOrder = ProcModes.Well;
                }

                // A read order stored in Paradigm source more settings overrides the derived one,
                // but only if the new list offers it.
                if ((maxlineSettings.MoreSettings is ParadigmMoreSettings) && (this.MoreSettings as ParadigmMoreSettings).ReadOrderItems.ContainsValue((maxlineSettings.MoreSettings as ParadigmMoreSettings).ReadOrder))
                {
                    (this.MoreSettings as ParadigmMoreSettings).ReadOrder = (maxlineSettings.MoreSettings as ParadigmMoreSettings).ReadOrder;
                }

                // If the chosen order is still not offered, the first entry in the list's
                // enumeration order is used. With an empty list the read order stays unchanged.
                if ((this.MoreSettings as ParadigmMoreSettings).ReadOrderItems.ContainsValue((this.MoreSettings as ParadigmMoreSettings).ReadOrder) == false)
                {
                    foreach (KeyValuePair<string, ProcModes> readOrder in (this.MoreSettings as ParadigmMoreSettings).ReadOrderItems)
                    {
                        (this.MoreSettings as ParadigmMoreSettings).ReadOrder = readOrder.Value;
                        break;
                    }
                }
            }
            catch (Exception ex)
            {
                this.mConvertErrorOccured = true;
                Trace.WriteLine(Resources.ConverterrorSettingMoreSettings + ": " + ex.Message);
                this.mConvertError += string.Format(CultureInfo.CurrentCulture, "{0}: {1}\r\n", Resources.ConverterrorSettingMoreSettings, ex.Message);
            }
        }

        /// <summary>
        /// Extract Sensitivity settings
        /// </summary>
        /// <param name="maxlineSettings">settings to copy from</param>
        private void ExtractMaxlineSensitivitySettings(IMaxlineSettings maxlineSettings)
        {
            try
            {
                // Lets the base class rebuild its sensitivity settings for the current cartridge
                // and method first. If that yields none, the source sensitivity is dropped without
                // a note.
                this.UpdateSensitivitySettings();
                if (this.SensitivitySettings == null)
                {
                    return;
                }

                // On a cartridge other than "MONO", Paradigm PMT settings are taken over as a
                // clone. Every other case is translated field by field into
                // LmbSensitivitySettings, including Paradigm PMT settings on "MONO".
                if ((maxlineSettings.SensitivitySettings as ParadigmPMTSettings != null) && (this.SelectedCartridge != "MONO"))
                {
                    this.SensitivitySettings = (maxlineSettings.SensitivitySettings as ParadigmPMTSettings).Clone() as ParadigmPMTSettings;
                }
                else
                {
                    MaxlineSensitivitySettings settingsToExtract = maxlineSettings.SensitivitySettings;

                    if (!(this.SensitivitySettings is LmbSensitivitySettings))
                    {
                        this.SensitivitySettings = new LmbSensitivitySettings();
                    }

                    LmbSensitivitySettings currentSettings = this.SensitivitySettings as LmbSensitivitySettings;

                    // Order matters here. Read-from-bottom and PMT mode are copied before
                    // CheckPmtSettings, the PMT mode is re-checked by ProcessPMTGain for spectrum
                    // reads, and ProcessSensitivity can overwrite the flash count set by
                    // ProcessFlashesPerRead.
                    this.ProcessReadFromBottom(currentSettings, settingsToExtract);
                    this.ProcessAutoPMT(currentSettings, settingsToExtract);
                    currentSettings.CheckPmtSettings();

                    // Maps the source voltage linearly from the 200 to 800 span onto 500 to 1000:
                    // 800 gives 600/600 = 1 and then 1000; 500 gives 0.5 and then 750; 200 gives
                    // 500. Values outside the span extrapolate, for example 100 gives 416.67,
                    // which the int cast truncates to 416.
                    float fgain = (settingsToExtract.PmtVoltage - 200) / 600f;
                    fgain = 500 + (500 * fgain);

                    currentSettings.PmtVoltage = (int)fgain;
                    this.ProcessPMTGain(currentSettings);
                    this.ProcessFlashesPerRead(currentSettings, settingsToExtract);
                    ProcessSensitivity(maxlineSettings, currentSettings);
                    currentSettings.IsClearBottomPlate = settingsToExtract.IsClearBottomPlate;

                    if (settingsToExtract.IsIntegrationTimeEnabled == true)
                    {
                        // Only extract the integration time if it is supported
                        currentSettings.IntegrationTime = settingsToExtract.IntegrationTime;
                    }

                    // Runs last, so the method-based flash flag and integration window are derived
                    // from the final sensitivity values.
                    ProcessSelectedMethod(currentSettings);
                }
            }
            catch (Exception ex)
            {
                this.mConvertErrorOccured = true;
                Trace.WriteLine(Resources.ConvertErrorSettingSensitivity + ": " + ex.Message);
                this.mConvertError += string.Format(CultureInfo.CurrentCulture, "{0}: {1}\r\n", Resources.ConvertErrorSettingSensitivity, ex.Message);
            }
        }

        /// <summary>
        /// This function processes the flashes. If the flashes are not supported it adds a conversion error else it sets the current setting.
        /// </summary>
        /// <param name="currentSettings">The current executing settings.</param>
        /// <param name="settingsToExtract">The candidate settings.</param>
        private void ProcessFlashesPerRead(LmbSensitivitySettings currentSettings, MaxlineSensitivitySettings settingsToExtract)
        {
            // A note is added only when the source used a positive flash count that this reader
            // cannot use, and then the current count is kept. Otherwise the count is copied, even
            // when it is zero or flashes are disabled.
            if (!currentSettings.IsFlashesPerReadEnable && settingsToExtract.IsFlashesPerReadEnable && settingsToExtract.FlashesPerRead > 0)
            {
                this.mConvertError += string.Format(CultureInfo.CurrentCulture, "{0}: {1}\r\n", Resources.PMTAndOptics, Resources.FlashesAreNotSupported);
            }
            else
            {
                currentSettings.FlashesPerRead = settingsToExtract.FlashesPerRead;
            }
        }

        /// <summary>
        /// This function processes the ReadFromBottom. If reading from bottom is not supported it adds a conversion error else it sets the current setting.
        /// </summary>
        /// <param name="currentSettings">The current executing settings.</param>
        /// <param name="settingsToExtract">The candidate settings.</param>
        private void ProcessReadFromBottom(LmbSensitivitySettings currentSettings, MaxlineSensitivitySettings settingsToExtract)
        {
            // The source value is copied unless the source read from bottom where this reader
            // cannot. In that case IsReadFromBottom keeps its current value and a note is added.
            if (!currentSettings.IsReadFromBottomSupported && settingsToExtract.IsReadFromBottomSupported && settingsToExtract.IsReadFromBottom)
            {
                this.mConvertError += string.Format(CultureInfo.CurrentCulture, "{0}: {1}\r\n", Resources.PMTAndOptics, Resources.ReadFromBottomNotSupported);
            }
            else
            {
                currentSettings.IsReadFromBottom = settingsToExtract.IsReadFromBottom;
            }
        }

        /// <summary>
        /// This function processes the AutoPMT. If AutoPMT is not supported it adds a conversion error else it sets the current setting.
        /// </summary>
        /// <param name="currentSettings">The current executing settings.</param>
        /// <param name="settingsToExtract">The candidate settings.</param>
        private void ProcessAutoPMT(LmbSensitivitySettings currentSettings, MaxlineSensitivitySettings settingsToExtract)
        {
            // Auto PMT from a source that supported it is refused when this reader lacks it,
            // leaving PmtGainSetting as it was. Every other mode is copied as it is.
            if (!currentSettings.IsAutoPMTSupported && settingsToExtract.IsAutoPMTSupported && settingsToExtract.PmtGainSetting == PmtSettingType.AutoPmtSetting)
            {
                this.mConvertError += string.Format(CultureInfo.CurrentCulture, "{0}: {1}\r\n", Resources.PMTAndOptics, Resources.AutoPMTIsNotSupported);
            }
            else
            {
                currentSettings.PmtGainSetting = settingsToExtract.PmtGainSetting;
            }
        }

        /// <summary>
        /// Processes the sensitivity settings
        /// </summary>
        /// <param name="maxlineSettings">the reader settings</param>
        /// <param name="currentSettings">the conveted settings</param>
        private static void ProcessSensitivity(IMaxlineSettings maxlineSettings, LmbSensitivitySettings currentSettings)
        {
            // Paradigm PMT sources carry an integration time rather than a flash count. It becomes
            // flashes at one per 50 time units, truncated by integer division and raised to at
            // least 1: 120 gives 2, and 30 gives 0 and then 1. This applies only while flashes are
            // enabled on this reader.
            if (maxlineSettings.SensitivitySettings as ParadigmPMTSettings != null && currentSettings.IsFlashesPerReadEnable)
            {
                currentSettings.FlashesPerRead = (int)(maxlineSettings.SensitivitySettings as ParadigmPMTSettings).IntegrationTime / 50;
                currentSettings.FlashesPerRead = currentSettings.FlashesPerRead < 1 ? 1 : currentSettings.FlashesPerRead;
            }
        }

        /// <summary>
        /// Function to procecc PMTGain
        /// </summary>
        /// <param name="currentSettings">Current settings</param>
        private void ProcessPMTGain(LmbSensitivitySettings currentSettings)
        {
            // Normal PMT is not kept for spectrum reads. It becomes auto PMT where supported and
            // voltage mode otherwise, and a note is added. Non-spectrum reads and other PMT modes
            // pass unchanged.
            if (currentSettings.PmtGainSetting == PmtSettingType.NormalPmtSetting && this.ReadType == ReadType.Spectrum)
            {
                if (currentSettings.IsAutoPMTSupported)
                {
                    currentSettings.PmtGainSetting = PmtSettingType.AutoPmtSetting;
                }
                else
                {
                    currentSettings.PmtGainSetting = PmtSettingType.VoltagePmtSetting;
                }

                this.mConvertError += string.Format(CultureInfo.CurrentCulture, "{0}: {1}\r\n", Resources.PMTAndOptics, Resources.ManualPMTNotSupported);
            }
        }

        /// <summary>
        /// Compares the selected method type to the method standard to be used.
        /// </summary>
        /// <param name="currentSettings"> The current settings containing the selected method.</param>
        private void ProcessSelectedMethod(LmbSensitivitySettings currentSettings)
        {
            // A null argument leaves the flash flag and the integration window untouched.
            if (currentSettings != null)
            {
                switch (base.SelectedMethod)
                {
                    case MeasureTech.Luminescence:
                    case MeasureTech.LuminescenceDual:
                    case MeasureTech.AlphaScreen:
                    case MeasureTech.LuminescenceSpectrum:
                        {
                            // Flashes per read are not used by the luminescence based methods
                            currentSettings.IsFlashesPerReadEnable = false;
                            break;
                        }

                    default:
                        {
                            break;
                        }
                }

                // For the intensity-type methods the integration window is recomputed. With
                // Paradigm PMT sensitivity it runs from the measurement delay to delay plus
                // integration time, so a delay of 100 and a time of 400 give 100 to 500. Otherwise
                // it runs from 0 to the integration time. Other methods keep their window.
                switch (base.SelectedMethod)
                {
                    case MeasureTech.Luminescence:
                    case MeasureTech.LuminescenceSpectrum:
                    case MeasureTech.FluorescenceIntensityTop:
                    case MeasureTech.TimeResolvedFluorescence:
                    case MeasureTech.TimeResolvedFluorescencePolarizationSpectrum:
                    case MeasureTech.FluorescencePolarizationSpectrum:
                    case MeasureTech.FluorescenceSpectrum:
                    case MeasureTech.FluorescencePolarization:
                    case MeasureTech.TimeResolvedFluorescancePolarization:
                    case MeasureTech.FluorescenceCutOffSpectrum:
                    case MeasureTech.FluorescenceCutOffSpectrumTypeK:
                        {
                            // Takes standard value from Luminescence, Luminescence Spectrum, Fluorescence, Fluorescence Polarization, Time Resolved Fluorescence,
                            // Time Resolved Fluorescence Polarization, Fluorescence spectrum, Time Resolved Fluorescence Polarization Spectrum and Fluorescence Polarization Spectrum,
                            // Fluorescence Cuttoff Spectrum, Fluorescence Cuttoff Spectrum Type K
                            _mIntegrationStartTime = 0; // Set default value before checking if ParadigmPMTSettings
                            if (mSensitivitySettings as ParadigmPMTSettings != null)
                            {
                                // If ParadigmSensitivitySettings
                                _mIntegrationStartTime = (base.SensitivitySettings as ParadigmPMTSettings).MeasurementDelay;
                                _mIntegrationEndTime = _mIntegrationStartTime + (base.SensitivitySettings as ParadigmPMTSettings).IntegrationTime;
                            }
                            else
                            {
                                _mIntegrationEndTime = base.SensitivitySettings.IntegrationTime;
                            }

                            break;
                        }

                    default:
                        {
                            break;
                        }
                }
            }
        }

        /// <summary>
        /// Extract Automix settings
        /// </summary>
        /// <param name="maxlineSettings">settings to copy from</param>
        private void ExtractMaxlineAutomixSettings(IMaxlineSettings maxlineSettings)
        {
            try
            {
                // Kinetic time-based settings get the kinetic automix with a between-reads part,
                // and every other read copies only the before-first-read values. This test is why
                // the automix step has to follow the time-based step.
                if ((this.TimeBasedSettings as ParadigmKineticSettings) != null)
                {
                    this.ExtractMaxlineKineticAutomixSettings(maxlineSettings);
                    return;
                }

                this.AutomixSettings = new ParadigmAutomixSettings();
                this.AutomixSettings.BeforeFirstReadDuration = maxlineSettings.AutomixSettings.BeforeFirstReadDuration;
                this.AutomixSettings.BeforeFirstReadSelected = maxlineSettings.AutomixSettings.BeforeFirstReadSelected;
                (this.AutomixSettings as ParadigmAutomixSettings).AutomixAvailable = true;
            }
            catch (Exception ex)
            {
                this.mConvertErrorOccured = true;
                Trace.WriteLine(Resources.ConvertErrorSettingAutomix + ": " + ex.Message);
                this.mConvertError += string.Format(CultureInfo.CurrentCulture, "{0}: {1}\r\n", Resources.ConvertErrorSettingAutomix, ex.Message);
            }
        }

        /// <summary>
        /// Converting Kinetic automix setting : In marksman we had two separate automix duration setting one for before first read and another for between read. In Multimode we have
        /// on single field for both the option.
        /// </summary>
        /// <param name="maxlineSettings">reader settings from the old file</param>
        private void ExtractMaxlineKineticAutomixSettings(IMaxlineSettings maxlineSettings)
        {
            // Copies both the before-first-read and the between-reads values.
            // ExtractMaxlineSetMethod later folds the between-reads duration into the detection
            // method's shaking duration.
            this.AutomixSettings = new ParadigmKineticAutomixSettings();
            KineticAutomixSettings maxlineAutomixSettings = maxlineSettings.AutomixSettings as Readers.SettingsModel.KineticAutomixSettings;
            ParadigmKineticAutomixSettings currentSettings = this.AutomixSettings as ParadigmKineticAutomixSettings;
            currentSettings.BeforeFirstReadDuration = maxlineAutomixSettings.BeforeFirstReadDuration;
            currentSettings.BeforeFirstReadSelected = maxlineAutomixSettings.BeforeFirstReadSelected;
            currentSettings.BetweenReadsDuration = maxlineAutomixSettings.BetweenReadsDuration;
            currentSettings.BetweenReadsSelected = maxlineAutomixSettings.BetweenReadsSelected;
            currentSettings.AutomixAvailable = true;
        }

        /// <summary>
        /// Extract read area settings
        /// </summary>
        /// <param name="maxlineSettings">settings to copy from</param>
        private void ExtractMaxlineReadAreaSettings(IMaxlineSettings maxlineSettings)
        {
            try
            {
                // Takes a clone of the source read area rather than sharing the source instance.
                this.ReadAreaSettings = (ReadAreaSettings)maxlineSettings.ReadAreaSettings.Clone();
            }
            catch (Exception ex)
            {
                this.mConvertErrorOccured = true;
                Trace.WriteLine(Resources.ConvertErrorSettingReadArea + ": " + ex.Message);
                this.mConvertError += string.Format(CultureInfo.CurrentCulture, "{0}: {1}\r\n", Resources.ConvertErrorSettingReadArea, ex.Message);
            }
        }

        /// <summary>
        /// Extract Automatical Import configuration Microplate settings
        /// </summary>
        private void ExtractMaxlineAutoImportMicroplate()
        {
            try
            {
                // Runs right after the plate step. Any exception from the base call becomes a note
                // and sets the failure flag.
                this.AutoImportMicroplate();
            }
            catch (Exception ex)
            {
                this.mConvertErrorOccured = true;
                Trace.WriteLine(Resources.ConvertErrorSettingAutoImportPlate + ": " + ex.Message);
                this.mConvertError += string.Format(CultureInfo.CurrentCulture, "{0}: {1}\r\n", Resources.ConvertErrorSettingAutoImportPlate, ex.Message);
            }
        }

        /// <summary>
        /// Resolves the source microplate by name within this reader's microplate group in the
        /// shared plate library. When none is found, a copy of the source plate is used. If that
        /// copy neither belongs to this group nor lists it among its other groups, it is moved into
        /// this group, the group is added to its other groups, and the plate is saved to the
        /// library.
        /// </summary>
        private void ExtractMaxlinePlate(IMaxlineSettings maxlineSettings)
        {
            try
            {
                this.Plate.Microplate = ParadigmFilterMaxReaderSetting.PlateLibrary.GetFirstPlateInfo(maxlineSettings.Plate.Microplate.MicroplateName, this.MicroplateGroup);
                if (this.Plate.Microplate == null)
                {
                    this.Plate.Microplate = new Microplate();
                    this.Plate.Microplate.CopyFrom(maxlineSettings.Plate.Microplate);
                    if (this.Plate.Microplate.MicroplateGroup != this.MicroplateGroup && !this.Plate.Microplate.OtherSupportedMicroplateGroups.Contains(this.MicroplateGroup))
                    {
                        this.Plate.Microplate.MicroplateGroup = this.MicroplateGroup;
                        this.Plate.Microplate.OtherSupportedMicroplateGroups.Add(this.MicroplateGroup);
                        LabwareUtil.SaveMicroplate(this.Plate.Microplate, ParadigmFilterMaxReaderSetting.PlateLibrary);
                    }
                }
            }
            catch (Exception ex)
            {
                this.mConvertErrorOccured = true;
                Trace.WriteLine(Resources.ConvertErrorSettingPlate + ": " + ex.Message);
                this.mConvertError += string.Format(CultureInfo.CurrentCulture, "{0}: {1}\r\n", Resources.ConvertErrorSettingPlate, ex.Message);
            }
        }

        /// <summary>
        ///  Extracts Series1 wavelength settings
        /// </summary>
        /// <param name="maxlineSettings">settings to copy from</param>
        /// <returns>extracted settings</returns>
        private ParadigmAbsorbanceWavelengthSettings ExtractSeries1WavelengthSettings(IMaxlineSettings maxlineSettings)
        {
            // Only reached after a caller has checked that the source wavelengths are Series1
            // settings.
            Series1WavelengthSettings settingsToCopyFrom = maxlineSettings.WavelengthSettings as Series1WavelengthSettings;

            ParadigmAbsorbanceWavelengthSettings currentSettings = new ParadigmAbsorbanceWavelengthSettings();
            currentSettings.SupportedWavelengthRanges = new WavelengthRanges();
            currentSettings.WavelengthList.Clear();

            // Without a detection method the result has an empty wavelength list, and the source
            // wavelengths are not carried over.
            if (this.DetectMethod == null)
            {
                return currentSettings;
            }

            // More than one wavelength switches the detection method to multichromatic.
            if (settingsToCopyFrom.GetWavelengthValuesList().Count > 1)
            {
                this.DetectMethod.MeasType = MeasureTypes.Multichromatic;
            }

            foreach (double wl in settingsToCopyFrom.GetWavelengthValuesList())
            {
                currentSettings.WavelengthList.Add(new WavelengthObject() { Wavelength = wl, IsFilter = false });
                foreach (MethodParameter param in this.DetectMethod.Parameters)
                {
                    // The first wavelength matches every parameter whose name contains the bare
                    // prefix, and the Nth matches the prefix plus N. With 405, 450 and 620, the
                    // first pass writes 405 to every in-range prefixed parameter, then the prefix
                    // plus 2 gets 450 and the prefix plus 3 gets 620. An out-of-range wavelength
                    // leaves its parameter as it was but stays in the list.
                    if (param.Name.Contains("MethodExcitationWL" + (currentSettings.WavelengthList.Count == 1 ? string.Empty : currentSettings.WavelengthList.Count.ToString(CultureInfo.InvariantCulture)))
                        && param.Min <= wl && param.Max >= wl)
                    {
                        param.Value = wl;
                    }
                }
            }

            return currentSettings;
        }

        /// <summary>
        /// Extracts Maxline wave length settings Absorbance Filter
        /// </summary>
        /// <param name="maxlineSettings">maxline settings</param>
        /// <returns>Multimode Specific Wavelength settings</returns>
        private ParadigmAbsorbanceWavelengthSettings ExtractMaxlineAbsorbanceWavelengthSettings(IMaxlineSettings maxlineSettings)
        {
            if (maxlineSettings.WavelengthSettings as Series1WavelengthSettings != null)
            {
                return this.ExtractSeries1WavelengthSettings(maxlineSettings);
            }

            // Non-Series1 sources are read as absorbance wavelength settings, keeping each entry's
            // filter flag. The multichromatic switch and the parameter matching work as for
            // Series1.
            MaxlineAbsorbanceWavelengthSettings settingsToCopyFrom = maxlineSettings.WavelengthSettings as MaxlineAbsorbanceWavelengthSettings;

            ParadigmAbsorbanceWavelengthSettings currentSettings = new ParadigmAbsorbanceWavelengthSettings();
            currentSettings.SupportedWavelengthRanges = new WavelengthRanges();
            currentSettings.WavelengthList.Clear();

            if (this.DetectMethod == null)
            {
                return currentSettings;
            }

            if (settingsToCopyFrom.WavelengthList.Count > 1)
            {
                this.DetectMethod.MeasType = MeasureTypes.Multichromatic;
            }

            foreach (WavelengthObject wlSettings in settingsToCopyFrom.WavelengthList)
            {
                currentSettings.WavelengthList.Add(new WavelengthObject() { Wavelength = wlSettings.Wavelength, IsFilter = wlSettings.IsFilter });
                foreach (MethodParameter param in this.DetectMethod.Parameters)
                {
                    if (param.Name.Contains("MethodExcitationWL" + (currentSettings.WavelengthList.Count == 1 ? string.Empty : currentSettings.WavelengthList.Count.ToString(CultureInfo.InvariantCulture)))
                        && param.Min <= wlSettings.Wavelength && param.Max >= wlSettings.Wavelength)
                    {
                        param.Value = wlSettings.Wavelength;
                    }
                }
            }

            return currentSettings;
        }

        /// <summary>
        /// Extracts Maxline wave length settings lumi spectrum
        /// </summary>
        /// <param name="wavelengthSettings">maxline settings</param>
        /// <returns>Multimode Specific Wavelength settings</returns>
        private static WavelengthSettings ExtractMaxlineTuneLumiSpectrumWavelenghtValues(MaxlineLuminescenceSpectrumWavelengthSettings wavelengthSettings)
        {
            // Copies the spectrum limits, start, stop and step one to one. No check against the
            // detection method is made here.
            ParadigmTuneLumiSpectrumWavelengthSettings currentSettings = new ParadigmTuneLumiSpectrumWavelengthSettings();
            currentSettings.SupportedWavelengthRanges = new WavelengthRanges();
            currentSettings.MinimumWavelength = wavelengthSettings.MinimumWavelength;
            currentSettings.MaximumWavelength = wavelengthSettings.MaximumWavelength;
            currentSettings.StartWavelength = wavelengthSettings.StartWavelength;
            currentSettings.StopWavelength = wavelengthSettings.StopWavelength;
            currentSettings.Step = wavelengthSettings.Step;

            return currentSettings;
        }

        /// <summary>
        /// Extracts Maxline wave length settings lumi
        /// </summary>
        /// <param name="wavelengthSettings">maxline settings</param>
        /// <returns>Multimode Specific Wavelength settings</returns>
        private WavelengthSettings ExtractMaxlineTuneLumiWavelenghtValues(MaxlineLuminescenceWavelengthSettings wavelengthSettings)
        {
            ParadigmTuneLumiWavelengthSettings currentSettings = new ParadigmTuneLumiWavelengthSettings();
            currentSettings.SupportedWavelengthRanges = new WavelengthRanges();

            // found records whether any source entry is the all-wavelengths entry. The entries are
            // copied in order either way.
            bool found = false;
            currentSettings.LuminescenceWavelengths.Clear();
            foreach (LuminescenceWavelength wl in wavelengthSettings.LuminescenceWavelengths)
            {
                currentSettings.LuminescenceWavelengths.Add(new LuminescenceWavelength() { Wavelength = wl.Wavelength, IsAll = wl.IsAll });
                if (wl.IsAll)
                {
                    found = true;
                }
            }

            if (found)
            {
                // When all-wavelengths is combined with more than one spectral sample on the new
                // settings, the list is reduced to a single all entry and a note is added.
                // IsAllWavelengths mirrors found in both cases.
                if (currentSettings.NumberOfSpectralSamples > 1)
                {
                    currentSettings.LuminescenceWavelengths.Clear();
                    currentSettings.LuminescenceWavelengths.Add(new LuminescenceWavelength() { IsAll = true });
                    this.mConvertError += string.Format(CultureInfo.CurrentCulture, "{0}\r\n", Resources.ConvertErrorLumWavelengthSetToAllSelectedWavelengthRemoved);
                }
            }

            currentSettings.IsAllWavelengths = found;
            return currentSettings;
        }

        /// <summary>
        /// Extracts the Wavelength settings
        /// </summary>
        /// <param name="maxlineSettings">maxlines settings</param>
        public void ExtractMaxlineWavelength(IMaxlineSettings maxlineSettings)
        {
            try
            {
                // The source type is recognised by its ToString text: FilterMax or Paradigm
                // settings take their own route whatever the method. Otherwise the method chosen
                // by the read mode step selects the luminescence, absorbance or fluorescence
                // (intensity or TRF) route. Any other method leaves WavelengthSettings as it was.
                // Failures are flagged and traced only.
                if (maxlineSettings.WavelengthSettings.ToString().Contains("FilterMax") || maxlineSettings.WavelengthSettings.ToString().Contains("Paradigm"))
                {
                    this.ExtractMaxlineFilterMaxParadigm(maxlineSettings);
                }
                else if (this.SelectedMethod == MeasureTech.Luminescence)
                {
                    // 'Luminescence
                    this.ExtractMaxlineLuminescence(maxlineSettings);
                }
                else if (this.SelectedMethod == MeasureTech.Absorbance)
                {
                    // Absorbance
                    this.ExtractMaxlineAbsorbanceReading(maxlineSettings);
                }
                else if (this.SelectedMethod == MeasureTech.FluorescenceIntensityTop || (int)this.SelectedMethod == (int)MeasureTech.TimeResolvedFluorescence)
                {
                    // 'Fluorescence mesurement (intensity or TRF)
                    this.ExtractMaxlineFluorescenceReading(maxlineSettings);
                }
            }
            catch (Exception ex)
            {
                this.mConvertErrorOccured = true;
                Trace.WriteLine("Convert Error setting Wavelength: " + ex.Message);
            }
        }

        /// <summary>
        /// Extracts the Wavelength settings for fluorescence
        /// </summary>
        /// <param name="maxlineSettings">settings to copy from</param>
        /// <returns>True if wavelength has been set and false otherwise</returns>
        private bool ExtractMaxlineFluorescenceReading(IMaxlineSettings maxlineSettings)
        {
            // Spectrum reads copy the excitation and emission scan fields and then pass the result
            // to SetTuneSpectrumWavelenghtValues. If the source is not fluorescence spectrum
            // settings, empty defaults are installed and true is returned.
            if (this.ReadType == ReadType.Spectrum)
            {
                MaxlineFluorescenceSpectrumWavelengthSettings wavelengthSettings = maxlineSettings.WavelengthSettings as MaxlineFluorescenceSpectrumWavelengthSettings;
                ParadigmTuneSpectrumWavelengthSettings currentSettings = new ParadigmTuneSpectrumWavelengthSettings();
                if (wavelengthSettings == null)
                {
                    this.WavelengthSettings = currentSettings;
                    return true;
                }

                currentSettings.mExcitationEmissionType = wavelengthSettings.mExcitationEmissionType;
                currentSettings.StartWavelength = wavelengthSettings.StartWavelength;
                currentSettings.StopWavelength = wavelengthSettings.StopWavelength;
                currentSettings.Step = wavelengthSettings.Step;
                currentSettings.EmissionFilter = wavelengthSettings.EmissionFilter;
                currentSettings.EmissionValue = wavelengthSettings.EmissionValue;
                currentSettings.ExcitationStart = wavelengthSettings.ExcitationStart;
                currentSettings.ExcitationStop = wavelengthSettings.ExcitationStop;
                currentSettings.ExcitationStep = wavelengthSettings.ExcitationStep;
                currentSettings.ExcitationValue = wavelengthSettings.ExcitationValue;

                this.WavelengthSettings = currentSettings;
                this.SetTuneSpectrumWavelenghtValues(currentSettings);
            }
            else
            {
                MaxlineFluorescenceWavelengthSettings wavelengthSettings = maxlineSettings.WavelengthSettings as MaxlineFluorescenceWavelengthSettings;
                ParadigmTuneWavelengthSettings currentSettings = new ParadigmTuneWavelengthSettings();
                if (wavelengthSettings == null)
                {
                    this.WavelengthSettings = currentSettings;
                    return true;
                }

                // NrOfWavelengthPairs takes the full source count, while only the first four pairs
                // have fields to land in. index counts from 1, so the first pair fills Emission
                // and Excitation and the next three fill the numbered fields.
                currentSettings.NrOfWavelengthPairs = wavelengthSettings.WavelengthList.Count;
                int index = 0;
                foreach (FluorescenceWavelength fluoWL in wavelengthSettings.WavelengthList)
                {
                    index++;
                    if (index == 1)
                    {
                        currentSettings.Emission = fluoWL.EmissionWavelength;
                        currentSettings.Excitation = fluoWL.ExcitationWavelength;
                    }

                    if (index == 2)
                    {
                        currentSettings.Emission2 = fluoWL.EmissionWavelength;
                        currentSettings.Excitation2 = fluoWL.ExcitationWavelength;
                    }

                    if (index == 3)
                    {
                        currentSettings.Emission3 = fluoWL.EmissionWavelength;
                        currentSettings.Excitation3 = fluoWL.ExcitationWavelength;
                    }

                    if (index == 4)
                    {
                        currentSettings.Emission4 = fluoWL.EmissionWavelength;
                        currentSettings.Excitation4 = fluoWL.ExcitationWavelength;
                    }
                }

                this.WavelengthSettings = currentSettings;
            }

            return false;
        }

        /// <summary>
        /// Extracts the Wavelength settings for Absorbance
        /// </summary>
        /// <param name="maxlineSettings">maxline settings</param>
        private void ExtractMaxlineAbsorbanceReading(IMaxlineSettings maxlineSettings)
        {
            // Spectrum absorbance is handed whole to SetTuneSpectrumAbsorbanceWavelenghtValues.
            // Other reads rebuild the wavelength list and match it to the detection method's
            // parameters.
            if (this.ReadType == ReadType.Spectrum)
            {
                this.SetTuneSpectrumAbsorbanceWavelenghtValues(maxlineSettings);
            }
            else
            {
                this.WavelengthSettings = this.ExtractMaxlineAbsorbanceWavelengthSettings(maxlineSettings);
            }
        }

        /// <summary>
        /// Extracts the Wavelength settings for Luminescence
        /// </summary>
        /// <param name="maxlineSettings">maxline settings</param>
        private void ExtractMaxlineLuminescence(IMaxlineSettings maxlineSettings)
        {
            // The source is cast to the spectrum or the filter luminescence type, whichever
            // matches ReadType; a source of the other type arrives as null.
            if (this.ReadType == ReadType.Spectrum)
            {
                this.WavelengthSettings = ExtractMaxlineTuneLumiSpectrumWavelenghtValues(maxlineSettings.WavelengthSettings as MaxlineLuminescenceSpectrumWavelengthSettings);
            }
            else
            {
                this.WavelengthSettings = this.ExtractMaxlineTuneLumiWavelenghtValues(maxlineSettings.WavelengthSettings as MaxlineLuminescenceWavelengthSettings);
            }
        }

        /// <summary>
        /// Extracts the Wavelength settings for FilterMax/Paradigm
        /// </summary>
        /// <param name="maxlineSettings">maxline settings</param>
        private void ExtractMaxlineFilterMaxParadigm(IMaxlineSettings maxlineSettings)
        {
            // Series1 sources share the absorbance route; all others go through the
            // FilterMax/Paradigm translation.
            if (maxlineSettings.WavelengthSettings as Series1WavelengthSettings != null)
            {
                this.WavelengthSettings = this.ExtractSeries1WavelengthSettings(maxlineSettings);
            }
            else
            {
                this.ExtractParadigmFilterMaxWavelengthSettings(maxlineSettings);
            }
        }

        /// <summary>
        /// On cartridges other than "MONO", FilterMax/Paradigm wavelength settings are cloned as
        /// they are. On "MONO" they are translated into tune settings for luminescence or for
        /// fluorescence and TRF only, and other methods leave WavelengthSettings unchanged. The
        /// else-if clone covers other type names that contain Paradigm or FilterMax.
        /// </summary>
        private void ExtractParadigmFilterMaxWavelengthSettings(IMaxlineSettings maxlineSettings)
        {
            //// FilterMaxParadigm
            ParadigmWavelengthSettings settingsToCopyFrom = maxlineSettings.WavelengthSettings as ParadigmWavelengthSettings;
            if (maxlineSettings.WavelengthSettings.ToString().Contains("FilterMaxWavelengthSettings") || maxlineSettings.WavelengthSettings.ToString().Contains("ParadigmWavelengthSettings"))
            {
                if (this.SelectedCartridge != "MONO")
                {
                    //// Multimode settings
                    this.WavelengthSettings = maxlineSettings.WavelengthSettings.Clone() as WavelengthSettings;
                }
                else
                {
                    //// Translate LMB settings
                    switch (this.SelectedMethod)
                    {
                        case MeasureTech.Luminescence:
                            ParadigmTuneLumiWavelengthSettings tuneWLsettings = new ParadigmTuneLumiWavelengthSettings();
                            if (settingsToCopyFrom == null)
                            {
                                this.WavelengthSettings = tuneWLsettings;
                                return;
                            }

                            // An emission of 0 means all wavelengths. Emission 0 gives
                            // IsAllWavelengths true with one all entry and no second entry.
                            // Emission 560 with Emission2 0 and 2 samples gives a 560 entry plus
                            // an all entry.
                            tuneWLsettings.IsAllWavelengths = settingsToCopyFrom.Emission == 0;
                            tuneWLsettings.LuminescenceWavelengths.Add(new LuminescenceWavelength() { IsAll = (settingsToCopyFrom.Emission == 0), Wavelength = settingsToCopyFrom.Emission });
                            if (settingsToCopyFrom.NumberOfSpectralSamples > 1 && !tuneWLsettings.LuminescenceWavelengths[0].IsAll)
                            {
                                tuneWLsettings.LuminescenceWavelengths.Add(new LuminescenceWavelength() { IsAll = settingsToCopyFrom.Emission2 == 0, Wavelength = settingsToCopyFrom.Emission2 });
                            }

                            this.WavelengthSettings = tuneWLsettings;
                            break;

                        case MeasureTech.FluorescenceIntensityTop:
                        case MeasureTech.TimeResolvedFluorescence:
                            ParadigmTuneWavelengthSettings tuneFluoWLsettings = new ParadigmTuneWavelengthSettings();
                            if (settingsToCopyFrom == null)
                            {
                                this.WavelengthSettings = tuneFluoWLsettings;
                                return;
                            }

                            // The sample count becomes the pair count. With more than one sample,
                            // a zero second emission or excitation falls back to the first:
                            // excitation 485 and emission 520 with a second pair of 0 and 0 gives
                            // 485 and 520 twice.
                            tuneFluoWLsettings.NrOfWavelengthPairs = settingsToCopyFrom.NumberOfSpectralSamples;
                            tuneFluoWLsettings.Emission = settingsToCopyFrom.Emission;
                            tuneFluoWLsettings.Excitation = settingsToCopyFrom.Excitation;
                            if (settingsToCopyFrom.NumberOfSpectralSamples > 1)
                            {
                                tuneFluoWLsettings.Emission2 = settingsToCopyFrom.Emission2 > 0 ? settingsToCopyFrom.Emission2 : settingsToCopyFrom.Emission;
                                tuneFluoWLsettings.Excitation2 = settingsToCopyFrom.Excitation2 > 0 ? settingsToCopyFrom.Excitation2 : settingsToCopyFrom.Excitation;
                            }

                            this.WavelengthSettings = tuneFluoWLsettings;
                            break;

                        default:
                            break;
                    }
                }
            }
            else if (maxlineSettings.WavelengthSettings.ToString().Contains("Paradigm") ||
                maxlineSettings.WavelengthSettings.ToString().Contains("FilterMax"))
            {
                ////  Multimode settings
                this.WavelengthSettings = maxlineSettings.WavelengthSettings.Clone() as WavelengthSettings;
            }
        }

        /// <summary>
        /// Check if input value is within range given by MethodParameter, used for wavelengths
        /// </summary>
        /// <param name="newValue">value to check</param>
        /// <param name="para">method parameter containing range</param>
        /// <param name="throwError">if true throws exception in case incorrect value</param>
        /// <returns>true on success</returns>
        private static bool CheckMinMax(double newValue, MethodParameter para, bool throwError)
        {
            // Only set the new value if it's inside the allowed range.
            if (para.IsValueLegal(newValue))
            {
                return true;
            }

            // A value that IsValueLegal rejects is classified against Min and Max. Below Min or
            // above Max, it either throws ConversionException with the formatted limit message or
            // returns false, as throwError selects. A rejected value inside both limits still
            // returns true.
            if (para.Min > newValue)
            {
                if (throwError)
                {
                    throw new ConversionException(string.Format(CultureInfo.CurrentCulture, Resources.LowerThanMinimum, newValue, para.Min, para.Description));
                }
                else
                {
                    return false;
                }
            }
            else if (para.Max < newValue)
            {
                if (throwError)
                {
                    throw new ConversionException(string.Format(CultureInfo.CurrentCulture, Resources.HigherThanMaximum, newValue, para.Max, para.Description));
                }
                else
                {
                    return false;
                }
            }

            return true;
        }

        /// <summary>
        /// Extract Time based mode settings.
        /// </summary>
        /// <param name="maxlineSettings">Settings to copy from</param>
        private void ExtractMaxlineTimeBasedSettings(IMaxlineSettings maxlineSettings)
        {
            // name labels the note written on failure. It starts as the kinetic label and changes
            // only to what a helper returns.
            string name = Resources.Kinetic;
            try
            {
                // A Maxline kinetic source is rebuilt field by field, and a Paradigm kinetic
                // source is cloned. Membrane scan read types are handled before well scan
                // settings.
                if (maxlineSettings.TimeBasedSettings as MaxlineKineticSettings != null)
                {
                    this.ExtractMaxlineKineticSettings(maxlineSettings);
                }

                if (maxlineSettings.TimeBasedSettings as ParadigmKineticSettings != null)
                {
                    this.TimeBasedSettings = (maxlineSettings.TimeBasedSettings.Clone()) as ParadigmKineticSettings;
                }

                if (maxlineSettings.ReadType.IsMembraneScanKind())
                {
                    name = this.ExtractParadigmMembraneScanSettings(maxlineSettings);
                }
                else if (maxlineSettings.TimeBasedSettings as Readers.SettingsModel.MaxlineWellScanSettings != null)
                {
                    name = this.ExtractMaxlineWellScanSettings(maxlineSettings);
                }
            }
            catch (Exception e)
            {
                // Failures here add a note only; the failure flag is not set in this step.
                this.mConvertError += string.Format(CultureInfo.CurrentCulture, "{0} {1}: {2}\r\n", Resources.ConvertErrorSetting, name, e.Message);
            }
        }

        /// <summary>
        /// Installs membrane read area settings for the current plate and then replaces them with a
        /// clone of the source's time-based settings. If that clone is not membrane read area
        /// settings, the as-cast leaves TimeBasedSettings null. The empty return becomes the
        /// failure label.
        /// </summary>
        private string ExtractParadigmMembraneScanSettings(IMaxlineSettings maxlineSettings)
        {
            this.TimeBasedSettings = new ParadigmMembraneReadAreaSettings((ParadigmPlateDescriptorSettings)this.Plate);
            this.TimeBasedSettings = (maxlineSettings.TimeBasedSettings.Clone()) as ParadigmMembraneReadAreaSettings;
            return string.Empty;
        }

        private string ExtractMaxlineWellScanSettings(IMaxlineSettings maxlineSettings)
        {
            string name = Resources.WellScan;
            // A detection area built from this plate's labware is used until a detection method
            // exists. Once DetectMethod is set, on the pass after ExtractMaxlineSetMethod, the
            // method's own area is edited instead, so the grid values land in the method.
            DetectionAreaV2 currentDetArea = new DetectionAreaV2();
            currentDetArea.OnLabwareChanged(LabwareUtil.CreateLabware((ParadigmPlateDescriptorSettings)this.Plate, this));
            if (this.DetectMethod != null)
            {
                currentDetArea = this.DetectMethod.DetectionArea as DetectionAreaV2;
            }

            this.TimeBasedSettings = new ParadigmWellScanSettings((ParadigmPlateDescriptorSettings)this.Plate);

            ParadigmWellScanSettings settingsToUse = this.TimeBasedSettings as ParadigmWellScanSettings;
            Readers.SettingsModel.MaxlineWellScanSettings wellScanSettings = (maxlineSettings.TimeBasedSettings as Readers.SettingsModel.MaxlineWellScanSettings);

            // A full grid of density 5 needs 5 × 5 = 25 points. The line patterns below reduce
            // this to 5.
            int densityUsed = wellScanSettings.SelectedDensity * wellScanSettings.SelectedDensity;

            // CheckMinMax is called with throwError true, so a density outside the X or Y range
            // throws. The caller then records a note instead of keeping a partial grid.
            if (CheckMinMax(wellScanSettings.SelectedDensity, currentDetArea.X, true) &&
                CheckMinMax(wellScanSettings.SelectedDensity, currentDetArea.Y, true))
            {
                currentDetArea.X.Value = currentDetArea.Y.Value = wellScanSettings.SelectedDensity;
            }

            // The pattern is copied as it is. Line patterns collapse the other axis to one point
            // and count the density once.
            settingsToUse.SelectedPattern = wellScanSettings.SelectedPattern;
            if (wellScanSettings.SelectedPattern == Readers.SettingsModel.WellScanPattern.HorizontalLine)
            {
                currentDetArea.Y.Value = 1;
                densityUsed = wellScanSettings.SelectedDensity;
            }

            if (wellScanSettings.SelectedPattern == Readers.SettingsModel.WellScanPattern.VerticalLine)
            {
                currentDetArea.X.Value = 1;
                densityUsed = wellScanSettings.SelectedDensity;
            }

            if (wellScanSettings.SelectedPattern == Readers.SettingsModel.WellScanPattern.Spiral)
            {
                settingsToUse.SelectedPattern = Readers.SettingsModel.WellScanPattern.Spiral;
            }

            // Resolution starts at its minimum. The loop then tries multiples of Step up to 99 ×
            // Step and keeps the last one that still fits.
            currentDetArea.XRes.Value = currentDetArea.YRes.Value = currentDetArea.XRes.Min;

            for (int i = 1; i < 100; i++)
            {
                double tempRes = (currentDetArea.XRes.Step * i);
                if (tempRes > currentDetArea.XRes.Min && tempRes > currentDetArea.YRes.Min)
                {
                    currentDetArea.XRes.Value = currentDetArea.YRes.Value = tempRes;
                    // pointsMax is the grid capacity: X.Max × Y.Max points, or only X.Max for a
                    // horizontal line and only Y.Max for a vertical line.
                    double pointsMax = currentDetArea.X.Max * currentDetArea.Y.Max;
                    if (wellScanSettings.SelectedPattern == Readers.SettingsModel.WellScanPattern.HorizontalLine)
                    {
                        pointsMax = currentDetArea.X.Max;
                    }

                    if (wellScanSettings.SelectedPattern == Readers.SettingsModel.WellScanPattern.VerticalLine)
                    {
                        pointsMax = currentDetArea.Y.Max;
                    }

                    // Stops at the first multiple where the grid can no longer hold densityUsed
                    // points or the source point spacing is smaller than the resolution, then
                    // steps back one. With Min 0.2, Step 0.1 and spacing 0.45 it tries 0.3 and
                    // 0.4, fails at 0.5, and keeps 0.4. If no multiple fails, the last value above
                    // the minimums stays.
                    if (pointsMax < densityUsed || wellScanSettings.PointSpacing < currentDetArea.XRes)
                    {
                        currentDetArea.XRes.Value = currentDetArea.YRes.Value = currentDetArea.XRes.Step * (i - 1);
                        break;
                    }
                }
            }

            // The well scan settings take the larger of the X and Y grid sizes as density and the
            // chosen resolution as spacing, then rebuild their scan point list from them.
            settingsToUse.SelectedDensity = currentDetArea.X > currentDetArea.Y ? currentDetArea.X : currentDetArea.Y;
            settingsToUse.PointSpacing = currentDetArea.XRes;
            settingsToUse.UpdateScanPointsList();
            return name;
        }

        /// <summary>
        /// Convert Kinetic settings to new format
        /// </summary>
        /// <param name="maxlineSettings">settings to copy from</param>
        private void ExtractMaxlineKineticSettings(IMaxlineSettings maxlineSettings)
        {
            this.TimeBasedSettings = new ParadigmKineticSettings();
            ParadigmKineticSettings currentSettings = this.TimeBasedSettings as ParadigmKineticSettings;
            Readers.SettingsModel.MaxlineKineticSettings settingsToCopyFrom = maxlineSettings.TimeBasedSettings as Readers.SettingsModel.MaxlineKineticSettings;
            // Copies the millisecond option, the interval and the run time from the source kinetic
            // settings.
            currentSettings.SetAllowMilliSecondsOptionFlag(settingsToCopyFrom.AllowMilliSecondsInterval);
            currentSettings.TimeIntervalInSeconds = settingsToCopyFrom.TimeIntervalInSeconds;
            currentSettings.RunTimeInSeconds = settingsToCopyFrom.RunTimeInSeconds;

            // With a detection method, the interval and the number of time samples are checked
            // against the method's kinetic limits without throwing. An out-of-range value is kept
            // and only sets the failure flag. No check is made while no method exists.
            if (this.DetectMethod != null)
            {
                if (CheckMinMax(currentSettings.TimeIntervalInSeconds, this.DetectMethod.Kinetic.Interval, false) == false)
                {
                    this.mConvertErrorOccured = true;
                }

                if (CheckMinMax(currentSettings.NumberOfTimeSamples, this.DetectMethod.Kinetic.NrCycles, false) == false)
                {
                    this.mConvertErrorOccured = true;
                }
            }
        }

        /// <summary>
        /// Sets the method based on current settings
        /// </summary>
        private void ExtractMaxlineMethod()
        {
            try
            {
                // Creates the detection method for the chosen cartridge and applies the method
                // from the read mode step. The wavelength and more settings steps use the object
                // created here.
                this.DetectMethod = this.ParadigmReader.CreateDetectionMethod(this.SelectedCartridge, this);
                this.SetMethod(this.SelectedMethod);
            }
            catch (Exception ex)
            {
                this.mConvertErrorOccured = true;
                Trace.WriteLine("Convert Error creating Method: " + ex.Message);
            }
        }

        /// <summary>
        /// Extract read mode
        /// </summary>
        /// <param name="maxlineSettings">settings to copy from</param>
        private void ExtractMaxlineReadMode(IMaxlineSettings maxlineSettings)
        {
            try
            {
                // FilterMax/Paradigm sources name their method directly. It is kept when this
                // reader supports it on a cartridge other than "MONO", or on "MONO" when it is
                // absorbance, fluorescence intensity top, TRF or luminescence. Anything else falls
                // back to fluorescence intensity top in sequential mode, with a note naming the
                // original method.
                this.ReadMode = maxlineSettings.ReadMode;
                if (maxlineSettings as ParadigmFilterMaxReaderSetting != null)
                {
                    this._mSelectedMethod = (maxlineSettings as ParadigmFilterMaxReaderSetting).SelectedMethod;

                    if (this.SupportedMethods.Contains((maxlineSettings as ParadigmFilterMaxReaderSetting).SelectedMethod) && this.SelectedCartridge != "MONO")
                    {
                        return;
                    }

                    if (this.SelectedCartridge == "MONO")
                    {
                        if (this._mSelectedMethod == MeasureTech.Absorbance || this._mSelectedMethod == MeasureTech.FluorescenceIntensityTop
                            || this._mSelectedMethod == MeasureTech.TimeResolvedFluorescence || this._mSelectedMethod == MeasureTech.Luminescence)
                        {
                            return;
                        }
                    }

                    this._mSelectedMethod = MeasureTech.FluorescenceIntensityTop;
                    this.ReadMode = ReadMode.Sequential;
                    // The method name in the note is looked up as a resource text keyed by the
                    // method's enum name plus "Short".
                    this.mConvertError += string.Format(CultureInfo.CurrentCulture, Resources.ConvertErrorReadModeNotSupportedChangedToFluorescence + "\r\n", ResourceText.Text.GetText((maxlineSettings as ParadigmFilterMaxReaderSetting).SelectedMethod.ToString() + "Short"));
                }
                else
                {
                    // Other sources carry only a read mode, which is mapped to a method.
                    // Sequential gives fluorescence intensity top, Simultaneous gives fluorescence
                    // polarization if the cartridge supports it, Kinetic gives luminescence,
                    // TimeResolved gives time-resolved fluorescence polarization if supported, and
                    // anything else gives absorbance. An unsupported choice falls back to
                    // fluorescence intensity top in sequential mode.
                    switch (maxlineSettings.ReadMode)
                    {
                        case ReadMode.Sequential:
                            {
                                this._mSelectedMethod = MeasureTech.FluorescenceIntensityTop;
                                break;
                            }

                        case ReadMode.Simultaneous:
                            {
                                if (this.ParadigmReader.IsMeasTechSupported(this.SelectedCartridge, MeasureTech.ActualFluorescencePolarization))
                                {
                                    this._mSelectedMethod = MeasureTech.ActualFluorescencePolarization;
                                }
                                else
                                {
                                    this._mSelectedMethod = MeasureTech.FluorescenceIntensityTop;
                                    this.ReadMode = ReadMode.Sequential;
                                    this.mConvertErrorOccured = true;
                                    this.mConvertError += string.Format(CultureInfo.CurrentCulture, Resources.ConvertErrorReadModeNotSupportedChangedToFluorescence + "\r\n", ResourceText.Text.GetText(MeasureTech.ActualFluorescencePolarization.ToString() + "Short"));
                                }

                                break;
                            }

                        case ReadMode.Kinetic:
                            {
                                this._mSelectedMethod = MeasureTech.Luminescence;
                                break;
                            }

                        case ReadMode.TimeResolved:
                            {
                                if (this.ParadigmReader.IsMeasTechSupported(this.SelectedCartridge, MeasureTech.TimeResolvedFluorescancePolarization))
                                {
                                    this._mSelectedMethod = MeasureTech.TimeResolvedFluorescancePolarization;
                                }
                                else
                                {
                                    this._mSelectedMethod = MeasureTech.FluorescenceIntensityTop;
                                    this.ReadMode = ReadMode.Sequential;
                                    this.mConvertError += string.Format(CultureInfo.CurrentCulture, "{0}\r\n", Resources.ConvertErrorTRFNotSupported);
                                }

                                break;
                            }

                        default:
                            this._mSelectedMethod = MeasureTech.Absorbance;
                            break;
                    }
                }
            }
            catch (Exception ex)
            {
                this.mConvertErrorOccured = true;
                Trace.WriteLine(Resources.ConvertErrorSettingReadMode + ": " + ex.Message);
                this.mConvertError += string.Format(CultureInfo.CurrentCulture, "{0}: {1}\r\n", Resources.ConvertErrorSettingReadMode, ex.Message);
            }
        }

        /// <summary>
        /// Extract the selected cartrdige
        /// </summary>
        /// <param name="maxlineSettings">settings to copy from</param>
        private void ExtractMaxlineReadType(IMaxlineSettings maxlineSettings)
        {
            try
            {
                // For Paradigm-family sources the cartridge is taken only if its name exactly
                // matches one that the LMB reader reports; otherwise SelectedCartridge keeps its
                // previous value. Every other source gets "MONO".
                if (maxlineSettings as ParadigmSettings != null)
                {
                    string cartInReader = (maxlineSettings as ParadigmFilterMaxReaderSetting).SelectedCartridge;

                    foreach (string availableCart in (this.ParadigmReader as LmbReader).GetCartridgeNames())
                    {
                        if (availableCart == cartInReader)
                        {
                            this.SelectedCartridge = availableCart;
                        }
                    }

                    // A source cartridge that ended on "MONO" without one of the listed name
                    // prefixes is recorded only in a trace line; nothing is added to
                    // mConvertError.
                    if (this.SelectedCartridge == "MONO" &&
                        !cartInReader.StartsWith("ABS", StringComparison.OrdinalIgnoreCase) &&
                        !cartInReader.StartsWith("TUNE", StringComparison.OrdinalIgnoreCase) &&
                        !cartInReader.StartsWith("FI", StringComparison.OrdinalIgnoreCase) &&
                        !cartInReader.StartsWith("MULTI", StringComparison.OrdinalIgnoreCase) &&
                        !cartInReader.StartsWith("LUM", StringComparison.OrdinalIgnoreCase))
                    {
                        Trace.WriteLine("Convert Error selected cartridge not found. Running MONO instead\r\n");
                    }
                }
                else
                {
                    this.SelectedCartridge = "MONO";
                }

                // ReadType is copied after the cartridge. Later steps test it for Spectrum to
                // choose their wavelength and PMT handling.
                this.ReadType = maxlineSettings.ReadType;
            }
            catch (Exception ex)
            {
                this.mConvertErrorOccured = true;
                Trace.WriteLine(Resources.ConvertErrorSettingReadType + ": " + ex.Message);
                this.mConvertError += string.Format(CultureInfo.CurrentCulture, "{0}: {1}\r\n", Resources.ConvertErrorSettingReadType, ex.Message);
            }
        }
    }
}
