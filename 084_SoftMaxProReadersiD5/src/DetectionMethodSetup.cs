/*
 * Maps a read's stored wavelength and sensitivity settings onto the parameters of a device
 * detection method before a read runs. Generate is the entry point the read class calls. The
 * protected overrides are hooks called by the base setup, and most of them let the base class do
 * its work first. Filter parameters are found by name: ExcitationFilter, EmissionFilter or
 * Emission2Filter, with no suffix for pair 1 and a suffix of 2 to 4 for later pairs. In the tuning
 * path, a filter is chosen by finding the legal value whose first space-separated token equals the
 * wavelength text, and the method's advanced selector is moved to the filter source before each
 * value is written.
 */
using Apex.Device.Cartridges;
using Apex.Device.Methods;
using Apex.Extensibility.Device;
using Apex.Extensibility.Interfaces;
using SoftMaxPro.LMBPlugIn;
using SoftMaxPro.LMBPlugIn.Settings;
using SoftMaxPro.LMBPlugIn.SettingsUI;
using SoftMaxPro.Logger;
using SoftMaxPro.ParadigmPlugIn;
using SoftMaxPro.ReaderInterface;
using SoftMaxPro.ReadersiD5.Settings;
using SoftMaxPro.ReadersiD5;
using System;
using SoftMaxPro.ParadigmPlugIn.Settings;
using Apex.Device.Filters;
using SoftMaxPro.Readers.SettingsModel;
using SoftMaxPro.ParadigmPlugIn.Utilities;

namespace SoftMaxPro.ReadersiD5
{
	public class DetectionMethodSetup : LmbDetectionMethodSetup
    {
        /// <summary>
        /// Rejects a null settings object and otherwise builds the setup; because the constructor
        /// is protected, this is how code outside subclasses gets an instance.
        /// </summary>
        public static SoftMaxPro.ParadigmPlugIn.IDetectionMethodSetup Generate(
          IParadigmSettings settings,
          int wavelengthIndex,
          IExternalDataReadArgs externalDataReadArgs)
        {
            if (settings == null)
                throw new ArgumentNullException(nameof(settings));
            return new DetectionMethodSetup(settings, wavelengthIndex, externalDataReadArgs);
        }

        protected DetectionMethodSetup(
          IParadigmSettings settings,
          int wavelengthIndex,
          IExternalDataReadArgs externalDataReadArgs)
          : base(settings, wavelengthIndex, externalDataReadArgs)
        {
        }

        /// <summary>
        /// After the base tuning setup, marks FP methods in the settings. When either excitation or
        /// emission uses filters, it then writes the filter parameters for each active wavelength
        /// pair and copies the method's filter-carrier text into the read mode title. The early
        /// returns skip that title update.
        /// </summary>
        protected override void SetupMethodTuneFL_TRFWavelengthParameters(
          IDetectMethod method,
          ParadigmTuneWavelengthSettings settings)
        {
            base.SetupMethodTuneFL_TRFWavelengthParameters(method, settings);

            if (method.MeasTech == MeasureTech.FluorescencePolarization)
            {
                // IsFP is the flag the reader's polarization-film check reads when a side is not
                // set to filters.
                settings.IsFP = true;
            }

            IAdvancedWavelengthSelection selection = method as IAdvancedWavelengthSelection;

            if (selection == null || settings == null)
                return;

            IAdvancedWavelengthSelector selector = selection.GetSelector();
            ReadersiD5WavelengthSettings wavelengthSettings = settings as ReadersiD5WavelengthSettings;

            if (wavelengthSettings == null)
                return;

            // Nothing is written when both sides use the monochromator; if only one side uses
            // filters, only that side's parameters are touched below.
            if (wavelengthSettings.UseEmissionFilter == WavelengthSource.Mono &&
                wavelengthSettings.UseExcitationFilter == WavelengthSource.Mono)
                return;

            // Index 0 holds pair 1 and index 3 holds pair 4, so pair n reads slot n - 1.
            string[] excitationWavelengths = { wavelengthSettings.Excitation.ToString(), wavelengthSettings.Excitation2.ToString(), wavelengthSettings.Excitation3.ToString(), wavelengthSettings.Excitation4.ToString() };
            string[] emissiontWavelengths = { wavelengthSettings.Emission.ToString(), wavelengthSettings.Emission2.ToString(), wavelengthSettings.Emission3.ToString(), wavelengthSettings.Emission4.ToString() };

            foreach (MethodParameter param in method.Parameters)
            {
                // index walks the pair numbers 1 to 4, and pair 1 has no suffix; for index 3 the
                // names matched are ExcitationFilter3, EmissionFilter3 and Emission2Filter3.
                for (int index = 1; index < 5; index++)
                {                    
                    string postFix = $"{(index < 2 ? "" : index.ToString("0"))}";
                    // A parameter is written only when its pair is within NrOfWavelengthPairs;
                    // with 2 pairs, for example, ExcitationFilter3 and ExcitationFilter4 keep
                    // their current values.
                    if (param.Name == $"ExcitationFilter{postFix}" && settings.NrOfWavelengthPairs >= index && wavelengthSettings.UseExcitationFilter == WavelengthSource.Filter)
                    {
                        // The selector is switched only when it is not already on filters, and the
                        // switch comes before the parameter value is checked and set.
                        if (selector.SelectedExcitationSource != WavelengthSource.Filter)
                            selector.ChangeExcitationSource(WavelengthSource.Filter);                        
                        CheckMinMax(excitationWavelengths[index - 1], param);
                        SetFilterValue(param, excitationWavelengths[index - 1]);
                    }

                    if (param.Name == $"EmissionFilter{postFix}" && settings.NrOfWavelengthPairs >= index && wavelengthSettings.UseEmissionFilter == WavelengthSource.Filter)
                    {
                        if (selector.SelectedEmissionSource != WavelengthSource.Filter)
                            selector.ChangeEmissionSource(WavelengthSource.Filter);                        
                        CheckMinMax(emissiontWavelengths[index - 1], param);
                        SetFilterValue(param, emissiontWavelengths[index - 1]);
                    }

                    // The second emission channel reads one slot ahead; for example index 1 uses
                    // Emission2, and index 4 has no slot ahead in the four-entry array so it is skipped.
                    if (param.Name == $"Emission2Filter{postFix}" && index < emissiontWavelengths.Length && settings.NrOfWavelengthPairs >= index && wavelengthSettings.UseEmissionFilter == WavelengthSource.Filter)
                    {
                        if (selector.SelectedEmissionSource != WavelengthSource.Filter)
                            selector.ChangeEmissionSource(WavelengthSource.Filter);                        
                        CheckMinMax(emissiontWavelengths[index], param);
                        SetFilterValue(param, emissiontWavelengths[index]);
                    }
                }
            }
            settings.ReadModeTitle = method.FilterCarriers;
                   
        }

        /// <summary>
        /// Picks the legal value whose text up to the first space equals the wavelength. For
        /// example, "485" matches "485 20" but not "4850". If several match, the last one wins; if
        /// none match, the parameter keeps its previous value.
        /// </summary>
        private void SetFilterValue(MethodParameter para, string value)
        {
            foreach (object obj in para.LegalValues)
            {
                string[] s = obj.ToString().Split(' ');
                if (s[0] == value) para.Value = obj;
            }
        }

        /// <summary>
        /// When the spectrum settings use an excitation filter, moves the selector to filters and
        /// sets the start excitation, then runs the base spectrum setup. Any exception inside the
        /// try is rethrown as a new Exception that carries the original message.
        /// </summary>
        protected override void SetupTuneSpectrumProtocol(IDetectMethod method)
        {
            ITunableWL twl = method as ITunableWL;
            string errorMessage = string.Empty;
            try
            {
                ParadigmTuneSpectrumWavelengthSettings settingsSpectrum = mSettings.WavelengthSettings as ParadigmTuneSpectrumWavelengthSettings;
                // Settings that are not spectrum settings return here, and that also skips the
                // base spectrum setup at the end.
                if (settingsSpectrum == null)
                    return;
                if(settingsSpectrum.UseExcitationFilter)
                {
                    IAdvancedWavelengthSelection methodAdvancedWavelengthSelection = method as IAdvancedWavelengthSelection;
                    if (methodAdvancedWavelengthSelection == null)
                        return;
                    IAdvancedWavelengthSelector advancedWavelengthSelector = methodAdvancedWavelengthSelection.GetSelector();
                    advancedWavelengthSelector.ChangeExcitationSource(WavelengthSource.Filter);
                    if (twl.StartExcitation.IsValueLegal(settingsSpectrum.SelectedExFilter1))
                    {
                        twl.StartExcitation.Value = settingsSpectrum.ExcitationValue;
                    }

                }
            }
            catch (Exception e)
            {
                throw new Exception(string.IsNullOrEmpty(errorMessage) ? e.Message : errorMessage);
            }
            base.SetupTuneSpectrumProtocol(method);
        }

        /// <summary>
        /// The device-specific path runs only for BRET reads that have this reader's wavelength
        /// settings; every other case goes to SetupXMethodWavelengthParameters.
        /// </summary>
        protected override void SetupMethodWavelengthParameters(
          IDetectMethod method,
          ParadigmWavelengthSettings settings)
        {
            if (settings == null || method == null)
                return;

            ReadersiD5WavelengthSettings wavelengthSettings = settings as ReadersiD5WavelengthSettings;
            if (wavelengthSettings == null || mSettings.ReadType != SoftMaxPro.ReaderInterface.ReadType.BRET)
            {
                SetupXMethodWavelengthParameters(method, settings);
            }
            else
            {
                // For BRET, filter parameters are set by name, and pair 1 accepts both the
                // unsuffixed and the "1"-suffixed name. Pair 1 values are formatted with "0", so
                // 485.4 becomes "485"; pair 2 values are passed unchanged.
                settings.ReadModeTitle = method.FilterCarriers;
                IAdvancedWavelengthSelection methodAdvancedWavelengthSelection = method as IAdvancedWavelengthSelection;
                IAdvancedWavelengthSelector advancedWavelengthSelector = methodAdvancedWavelengthSelection.GetSelector();
                foreach (MethodParameter param in method.Parameters)
                {
                    if (param.Name == "ExcitationFilter" || param.Name == "ExcitationFilter1")
                    {
                        CheckMinMax(wavelengthSettings.Excitation.ToString("0"), param);
                        param.Value = wavelengthSettings.Excitation.ToString("0");
                    }
                    else if (param.Name == "EmissionFilter" || param.Name == "EmissionFilter1")
                    {
                        CheckMinMax(settings.Emission.ToString("0"), param);
                        param.Value = settings.Emission.ToString("0");
                    }
                    else if (param.Name == "EmissionFilter2")
                    {
                        CheckMinMax(settings.Emission2, param);
                        param.Value = settings.Emission2;                       
                    }
                    else if (param.Name == "ExcitationFilter2")
                    {
                        CheckMinMax(settings.Excitation2, param);
                        param.Value = settings.Excitation2;
                    }
                }
            }
        }

        /// <summary>
        /// After the base non-wavelength setup, FP reads whose sensitivity settings support
        /// polarization selection set the selector's preferred film: horizontal when
        /// IsPolarizationHorizontalFix is true, vertical otherwise. A non-FP read, another
        /// sensitivity settings type or a method without advanced selection leaves the method as
        /// the base set it.
        /// </summary>
        protected override void SetupMethodNonWavelengthParameters(
          IDetectMethod method)
        {
            base.SetupMethodNonWavelengthParameters(method);
            if (mSettings.ReadMode != ReadMode.FluorescencePolarization)
                return;
            LmbSensitivitySettings sensitivitySettings = mSettings.SensitivitySettings as LmbSensitivitySettings;
            if (sensitivitySettings == null)
                return;
            IAdvancedWavelengthSelection methodAdvancedWavelengthSelection = method as IAdvancedWavelengthSelection;
            IAdvancedWavelengthSelector advancedWavelengthSelector = methodAdvancedWavelengthSelection?.GetSelector();
            if (advancedWavelengthSelector == null)
                return;
            if (sensitivitySettings.SupportsPolarizationSelection)
                advancedWavelengthSelector.PolarizationPriority = sensitivitySettings.IsPolarizationHorizontalFix ? PolarizationFilm.Horizontal : PolarizationFilm.Vertical;
        }
    }
}
