/*
 * Configures reader settings for the iD5 family on top of the Gimli settings. It chooses which
 * wavelength-settings object each measurement method gets, flags FRET and TR-FRET on that object,
 * decides when PMT gain is editable, and builds the settings pane view model. For membrane-scan
 * reads it copies parameter values from the instrument's membrane detection method into the
 * current DetectMethod before the base sensitivity update runs. The tune-wavelength getters create
 * the objects that SetTuneWavelenghtValues later flags. ExtractValuesFromExistingReaderSettings
 * converts matching or plain Gimli settings into this type.
 */
using Nordanix.Controls.Interfaces;
using Apex.Device.Cartridges;
using Apex.Extensibility.Interfaces;
using SoftMaxPro.GimliPlugin.Settings;
using SoftMaxPro.LMBPlugIn;
using SoftMaxPro.ParadigmPlugIn.Settings;
using SoftMaxPro.ReaderInterface;
using SoftMaxPro.Readers.SettingsModel;
using SoftMaxPro.ReadersiD5.SettingsViewController;
using System;

namespace SoftMaxPro.ReadersiD5.Settings
{
    internal class ReadersiD5Settings : GimliSettings
    {
        #region Constructors

        /// <summary>
        /// A standard constructor.
        /// </summary>
        public ReadersiD5Settings() : base()
        {
            // The default constructor assigns the microplate group, while the copy constructor
            // keeps whatever the base copy set; both hide cartridge selection.
            mMicroplateGroup = "GimliGroup";
            ShowCartridgeSelection = false;
        }

        /// <summary>
        /// A copy constructor.
        /// </summary>
        /// <param name="originalSettings">The instance of an object to be copied.</param>
        public ReadersiD5Settings(ILMBSettings originalSettings) : base(originalSettings)
        {
            ShowCartridgeSelection = false;
        }

        #endregion Constructors

        #region Overriden Methods

        protected override void SetTuneWavelenghtValues(ParadigmTuneWavelengthSettings wavelengthSettings)
        {
            // The base values are applied first. The two flags are then set only when the object
            // is the TR-FRET subtype, so a plain ReadersiD5WavelengthSettings keeps its flags
            // unchanged here.
            base.SetTuneWavelenghtValues(wavelengthSettings);
            ReadersiD5TrFretWavelengthSettings s = wavelengthSettings as ReadersiD5TrFretWavelengthSettings;
            if (s != null)
            {
                // IsTrfFret is true only when the numeric value of SelectedMethod equals 16384,
                // compared as an integer rather than against a named MeasureTech member.
                s.IsTrfFret = (int)SelectedMethod == 16384;
                s.IsFret = SelectedMethod == MeasureTech.Fret;
            }
        }

        protected override WavelengthSettings GetLumTuneWavelengthSettings
        {
            get
            {
                // Only BioLuminescenceRET gets the BRET editor; every other luminescence
                // method gets the standard tune settings.
                return (SelectedMethod == MeasureTech.BioLuminescenceRET) ?
                    new ReadersiD5BretWavelengthSettings() : (WavelengthSettings)new SoftMaxPro.ParadigmPlugIn.Settings.ParadigmTuneLumiWavelengthSettings();
            }
        }

        protected override WavelengthSettings GetTuneWavelengthSettings
        {
            get
            {
                // Any TRF kind or FRET gets the TR-FRET subtype, whose flags
                // SetTuneWavelenghtValues then sets and which reports two spectral samples when
                // either flag is on.
                if (SelectedMethod.IsKindOfTrf() || SelectedMethod == MeasureTech.Fret)
                    return new ReadersiD5TrFretWavelengthSettings();
                else return new ReadersiD5WavelengthSettings();
            }
        }

        public override Readers.SettingsViewController.MaxlineSettingsPaneViewModel GetSettingsViewModel()
        {
            // The stored settings field is passed by ref to the factory together with the reader
            // model.
            return ReadersiD5SettingsPaneViewModel.Generate(ref _lmbSettings, MParadigmReaderModel);
        }

        protected override bool CanSetPmtGain
        {
            get
            {
                // Gain is not editable for absorbance, luminescence or spectrum modes; every other
                // mode allows it.
                if (ReadMode == ReadMode.Absorbance || ReadMode == ReadMode.Luminescence || ReadMode == ReadMode.Spectrum)
                    return false;

                return true;
            }
        }

        protected override void CorrectAndSetWrongSerializedSelectedMethod(MeasureTech selMethod)
        {
            // A luminescence read whose stored method has numeric value 8192 is remapped to
            // BioLuminescenceRET before the base correction; other modes and values pass through
            // unchanged.
            if (ReadMode == ReadMode.Luminescence && (int)selMethod == 8192)
                selMethod = MeasureTech.BioLuminescenceRET;

            base.CorrectAndSetWrongSerializedSelectedMethod(selMethod);
        }

        protected override void UpdateSensitivitySettings()
        {
            IInstrument instrumentModel;
            // Reads that are not membrane scans, or that have no reader attached, take the base
            // path. A Fluorescence read with LMB sensitivity settings also gets polarization
            // selection enabled.
            if (!ReadTypeHelper.IsMembraneScanKind(ReadType) || ParadigmReader == null)
            {
                base.UpdateSensitivitySettings();
                SoftMaxPro.LMBPlugIn.Settings.LmbSensitivitySettings lmbSensitivitySetting = SensitivitySettings as SoftMaxPro.LMBPlugIn.Settings.LmbSensitivitySettings;
                if (lmbSensitivitySetting != null && ReadMode == ReadMode.Fluorescence)
                    lmbSensitivitySetting.SupportsPolarizationSelection = true;
            }
            else
            {
                ReadersiD5Reader rdrDevice = ParadigmReader as ReadersiD5Reader;
                // Without an iD5 reader the method returns without calling the base update.
                if (rdrDevice == null)
                    return;

                instrumentModel = rdrDevice.GetInstrument();

                MethodProvider[] detectProviders = ((Apex.Device.FluoroNG)instrumentModel).DetectionMethodProviders;
                IDetectMethod detectMethod = null;
                // Each provider whose MethodType contains Membrane overwrites detectMethod, so the
                // last match wins. With no match, detectMethod stays null and no parameters are
                // copied.
                foreach (MethodProvider detectProvider in detectProviders)
                {
                    if (!detectProvider.MethodType.Contains("Membrane"))
                        continue;

                    detectMethod = detectProvider.GetMethod("", ((Apex.Device.FluoroNG)instrumentModel), LMBPlugIn.StringConstants.Const_SelectableWavelength);
                }

                if (detectMethod != null && DetectMethod != null)
                {
                    foreach (var parameter1 in detectMethod.Parameters)
                    {
                        foreach (var parameter2 in DetectMethod.Parameters)
                        {
                            // A value is copied only between parameters with the same name, only
                            // when the target accepts it, and never for names containing Emission
                            // or Exit, which keep their current values.
                            if (parameter1.Name == parameter2.Name && !parameter2.Name.Contains("Emission") && !parameter2.Name.Contains("Exit") && parameter2.IsValueLegal(parameter1.Value))
                                parameter2.Value = parameter1.Value;
                        }
                    }
                }
                // The base update runs after the copy so it sees the merged parameter values.
                base.UpdateSensitivitySettings();
            }
        }

        public override string GetExcitationWavelength
        {
            get
            {
                string excWl = base.GetExcitationWavelength;
                if (WavelengthSettings is ReadersiD5WavelengthSettings)
                {
                    ReadersiD5WavelengthSettings tmp = WavelengthSettings as ReadersiD5WavelengthSettings;
                    if (tmp != null)
                    {
                        // For FRET and TR-FRET only the text before the first space is kept, so a
                        // base string such as "340 615" becomes "340".
                        if (tmp.IsFret || tmp.IsTrfFret)
                            excWl = excWl.Split(new char[] { ' ' })[0];
                    }
                }  

                return excWl;
            }
        }

        public override ReaderSettingsBase ExtractValuesFromExistingReaderSettings(ReaderSettingsBase settingsToClone)
        {
            ReadersiD5Settings retVal = null;
            // An object of this runtime type or a subtype is cloned, and one whose type is exactly
            // GimliSettings goes through the copy constructor. Any other type falls through to the
            // base.
            if (GetType().IsInstanceOfType(settingsToClone))
                retVal = (ReadersiD5Settings)settingsToClone.Clone();
            else if (settingsToClone.GetType() == typeof(GimliSettings))
                retVal = new ReadersiD5Settings(settingsToClone as ILMBSettings);

            if (retVal != null)
            {
                // The result is marked as loaded from disk and takes the fluidics support flag
                // from this instance rather than from the source.
                retVal.IsLoadedFromDisk = true;
                retVal.Fluidics.IsSupported = Fluidics.IsSupported;
                return retVal;
            }

            return base.ExtractValuesFromExistingReaderSettings(settingsToClone);
        }

        #endregion
    }
}
