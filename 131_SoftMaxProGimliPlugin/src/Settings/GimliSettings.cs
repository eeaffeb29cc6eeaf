/*
 * Gimli-specific read settings layered on the LMB settings. Cartridge selection is always hidden.
 * Two flags recording whether emission and excitation use a filter are built in one place and
 * pushed both into the reader accessor parameters and into the plate-or-cuvette data access.
 * Auto-PMT is limited to certain read types, PMT gain is protected during auto-PMT and unfixed
 * excitation, and speed read is forced for one method. Cloning accepts matching Gimli settings or
 * an integration-time-enabled Maxline converter and otherwise defers to the base.
 */
using System.Collections.Generic;
using System.Xml.XPath;
using Apex.Device.Methods;
using Apex.Extensibility.Interfaces;
using SoftMaxPro.LMBPlugIn;
using SoftMaxPro.LMBPlugIn.Settings;
using SoftMaxPro.Readers.SettingsModel;
using SoftMaxPro.LMBPlugIn.Converter;
using SoftMaxPro.ParadigmPlugIn;
using SoftMaxPro.ParadigmPlugIn.Settings;
using SoftMaxPro.ReaderInterface;
using SoftMaxPro.Logger;
using SoftMaxPro.Readers.SettingsViewController;
using SoftMaxPro.Utilities;
using GALRARIX.CommonComponents.Logging;
using SoftMaxPro.GimliPlugin.SettingsViewController;

namespace SoftMaxPro.GimliPlugin.Settings
{
    internal class GimliSettings : LMBSettings
    {
        public GimliSettings()
        {
            // Only freshly created settings get the Gimli microplate group; the copying
            // constructor keeps whatever the base copies.
            mMicroplateGroup = "GimliGroup";
            ShowCartridgeSelection = false;
        }

        public GimliSettings(ILMBSettings originalSettings)
            : base(originalSettings)
        {
            ShowCartridgeSelection = false;
        }

        public override MaxlineSettingsPaneViewModel GetSettingsViewModel()
        {
            // The shared settings field is handed to the Gimli pane generator together with the
            // reader model.
            return GimliSettingsPaneViewModel.Generate(ref _lmbSettings, MParadigmReaderModel);
        }

        public override IDictionary<string, object> GetReaderAccessorParameters()
        {
            // The Gimli filter flags are appended to whatever the base accessor parameters already
            // contain.
            var accessorParameters = base.GetReaderAccessorParameters();

            var gimliParams = AccessorParameters();
            foreach (var item in gimliParams)
            {
                accessorParameters.Add(item);
            }

            return accessorParameters;
        }

        public override bool IsAutoPMTSupported
        {
            // Auto-PMT is reported as supported for every read type except Endpoint and Spectrum.
            get { return (ReadType != ReadType.Endpoint && ReadType != ReadType.Spectrum); }
        }

        public override void UpdateCustomParameters()
        {
            base.UpdateCustomParameters();

            var gimliParams = AccessorParameters();

            foreach (var item in gimliParams)
            {
                // The cast to bool holds because AccessorParameters only ever adds bool values.
                _plateOrCuvetteDataAccess.SetProperty(item.Key, (bool)item.Value);
            }
        }

        private IDictionary<string, object> AccessorParameters()
        {
            var gimliParams = new Dictionary<string, object>();

            var advancedSelection = WavelengthSettings as IAdvancedWavelengthSelection;
            // When the wavelength settings do not offer an advanced selection, both flags are
            // false.
            var isEmissionFilter = (advancedSelection != null && advancedSelection.GetSelector().SelectedEmissionSource == WavelengthSource.Filter);
            gimliParams.Add("!EmissionUsesFilter", isEmissionFilter);

            var isExcitationFilter = (advancedSelection != null && advancedSelection.GetSelector().SelectedExcitationSource == WavelengthSource.Filter);
            gimliParams.Add("!ExcitationUsesFilter", isExcitationFilter);
            
            return gimliParams;
        }        

        protected override void SetPmtGain(LmbSensitivitySettings lmbSensitivitySettings)
        {
            //Don't set PMT gain from settings if Auto PMT is enabled for the selected wavelength
            if (lmbSensitivitySettings.IsAutoPMTSupported)
            {
                // Leaving the gain untouched lets the auto-PMT result stand instead of being
                // overwritten by the stored setting.
                return;
            }

            base.SetPmtGain(lmbSensitivitySettings);
        }

        protected override bool CanChangePmtGain(ParadigmTuneWavelengthSettings wlSettings)
        {
            //Gimli has a special case, where pmt must not be changed when excitation setting is no fixed
            //because of pmt optimization
            if (wlSettings.Excitation == 0.0)
            {
                return false;
            }
            return true;
        }

        public override void UpdateSpeedReadSettings()
        {
            base.UpdateSpeedReadSettings();

            // The base update runs first; for PeakPla speed read is then forced on regardless of
            // what the base decided.
            if (SelectedMethod == MeasureTech.PeakPla)
            {
                SpeedReadSettings.SpeedReadEnabled = true;
            }
        }

        public override void UpdateSettingsAfterWavelengthOptimization()
        {
            // Only the PMT gain options are refreshed; the base method is not called.
            UpdatePmtGainOptions();
        }

        public override ReaderSettingsBase ExtractValuesFromExistingReaderSettings(ReaderSettingsBase settingsToClone)
        {
            GimliSettings gimliSettings = null;
            // An instance of this type or a subtype is cloned directly. An exact MaxlineConverter
            // is converted only when its sensitivity settings have integration time enabled, and
            // anything else goes to the base.
            if (this.GetType().IsInstanceOfType(settingsToClone))
            {
                gimliSettings = (GimliSettings)settingsToClone.Clone();
            }
            else if (settingsToClone.GetType() == typeof(MaxlineConverter))
            {
                var maxlineConverter = settingsToClone as MaxlineConverter;
                if (maxlineConverter != null &&
                     maxlineConverter.SensitivitySettings != null &&
                     maxlineConverter.SensitivitySettings.IsIntegrationTimeEnabled)
                {
                    gimliSettings = new GimliSettings(settingsToClone as LMBSettings);
                }
            }

            if (gimliSettings != null)
            {
                gimliSettings.IsLoadedFromDisk = true;
                // The clone is flagged as loaded from disk and takes fluidics support from this
                // instance rather than from the source settings.
                gimliSettings.Fluidics.IsSupported = Fluidics.IsSupported;
                return gimliSettings;
            }

            return base.ExtractValuesFromExistingReaderSettings(settingsToClone);
        }
    }
}
