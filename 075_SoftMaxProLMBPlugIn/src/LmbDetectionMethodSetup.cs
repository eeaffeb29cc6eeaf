/*
 * Fills a device detection method from plate-reader settings for the MONO and INJECTOR cartridges,
 * and leaves other cartridges to DetectionMethodSetup. Fluorescence reads are passed to the
 * three-argument overload. For other read types it sets bottom reading, then matches each method
 * parameter by name to a sensitivity or more-settings value, converting milliseconds to seconds,
 * and finally sets PMT gain and the injector sequences. Matching is by exact name, so a parameter
 * whose name is not listed keeps its current value.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using Apex.Device.Methods;
using Apex.Extensibility.Device;
using Apex.Extensibility.Interfaces;
using SoftMaxPro.LMBPlugIn.Settings;
using SoftMaxPro.ParadigmPlugIn;
using SoftMaxPro.ParadigmPlugIn.Fluidics;
using SoftMaxPro.ParadigmPlugIn.Settings;
using SoftMaxPro.ReaderInterface;
using SoftMaxPro.Readers.SettingsModel;
using SoftMaxPro.Utilities;


using PmtGainType = Apex.Extensibility.Interfaces.PmtGainType;

namespace SoftMaxPro.LMBPlugIn
{
    public class LmbDetectionMethodSetup : DetectionMethodSetup
    {
        /// <summary>
        /// These strings must match the device method's parameter names exactly, spelling included.
        /// </summary>
        private const string InjectorChannel = "InjectChannel";
        private const string InjectorVolume = "InjectVolume";
        private const string InjectorDelay = "Deley2MeasTime";
        private const string InjectorIntegration = "IntegrationTime";
        private const string NrOfPulses = "NrOfPulses";

        /// <summary>
        /// Only settings is checked for null; the wavelength index and the external read arguments
        /// are passed straight to the base constructor.
        /// </summary>
        public static IDetectionMethodSetup Generate(IParadigmSettings settings, int wavelengthIndex, IExternalDataReadArgs externalDataReadArgs)
        {
            if (settings == null)
            {
                throw new ArgumentNullException("settings");
            }
            return new LmbDetectionMethodSetup(settings, wavelengthIndex, externalDataReadArgs);
        }

        protected LmbDetectionMethodSetup(IParadigmSettings settings, int wavelengthIndex, IExternalDataReadArgs externalDataReadArgs)
            : base(settings, wavelengthIndex, externalDataReadArgs)
        {
        }

        /// <summary>
        /// Fluorescence reads are handed in full to the overload that takes more settings and PMT
        /// settings, and the method returns early. Other reads set bottom reading only when the
        /// sensitivity settings are LMB ones that support it and the method implements
        /// IBottomReading; after that, mono parameters and fluidics are applied.
        /// </summary>
        internal static void SetupMethodNonWavelengthParameters(IDetectMethod method, IParadigmSettings settings)
        {

            if (settings.ReadType == ReadType.Fluorescence)
            {
                SetupMethodNonWavelengthParameters(method, settings.MoreSettings as ParadigmMoreSettings, settings.SensitivitySettings as ParadigmPMTSettings);
                return;
            }

            var commonMoreSettings = settings.MoreSettings as ParadigmMoreSettings;
            var sensetiveSettings = settings.SensitivitySettings as LmbSensitivitySettings;
            if (sensetiveSettings != null && sensetiveSettings.IsReadFromBottomSupported)
            {
                var bottomReadingMethod = method as IBottomReading;
                if (bottomReadingMethod != null)
                {
                    bottomReadingMethod.IsBottomReadingSelected = sensetiveSettings.IsReadFromBottom;
                }
            }
            SetupMonoMethodNonWavelengthParameters(method, commonMoreSettings, sensetiveSettings);
            SetupFluidicsParameters(method, settings);
        }
        
        /// <summary>
        /// Only the exact names MONO and INJECTOR, compared case-sensitively, take the LMB path;
        /// any other value, including null, uses the base setup.
        /// </summary>
        protected override void SetupMethodNonWavelengthParameters(IDetectMethod method)
        {
            if (mSettings.SelectedCartridge == "MONO" ||
                mSettings.SelectedCartridge == "INJECTOR")
            {
                SetupMethodNonWavelengthParameters(method, mSettings);
            }
            else
            {
                base.SetupMethodNonWavelengthParameters(method);
            }
        }

        /// <summary>
        /// Leaves the method unchanged when either argument is null, when there are no fluidics
        /// settings or when the method cannot inject. Fluidics that are present but unused set zero
        /// sequences.
        /// </summary>
        private static void SetupFluidicsParameters(IDetectMethod method, IParadigmSettings settings)
        {
            if (method == null || settings == null)
            {
                return;
            }

            var injectMethod = method as IFluidInjection;
            if (settings.Fluidics == null || injectMethod == null)
            {
                return;
            }
            if (settings.Fluidics.IsUsed == false)
            {
                injectMethod.SequencesInUse = 0;
                return;
            }
            // Sequences are numbered from 1 and given only to used settings, in order; for
            // example, if settings 1 and 3 are used, setting 3 becomes sequence 2. Used settings
            // beyond the device maximum are not configured.
            var currentSequence = 1;
            var sequencesInUse = settings.Fluidics.Settings.Count(fluidicSettings => fluidicSettings.IsUsed);
            injectMethod.SequencesInUse = sequencesInUse;
            foreach (var fluidicSettings in settings.Fluidics.Settings.Where(fluidicSettings => fluidicSettings.IsUsed))
            {
                if (currentSequence > injectMethod.MaxNrOfSequencesSupported)
                {
                    break;
                }

                SetupSingleFluidicsSettings(injectMethod.GetParametersForSequence(currentSequence),
                                            fluidicSettings, settings.SensitivitySettings);

                // Smart shake takes precedence over ordinary shake; when neither is selected,
                // after-inject shaking is not touched.
                if (fluidicSettings.Shake.IsSmartShakeSelected)
                {
                    injectMethod.GetAfterInjectShaking(currentSequence).ContinuousShake = true;
                }
                else if (fluidicSettings.Shake.IsSelected)
                {
                    injectMethod.GetAfterInjectShaking(currentSequence).Duration.Value = fluidicSettings.Shake.Duration;
                    // Type and intensity are converted by enum member name, so the settings enums
                    // need members with the same names as ShakeTypes and ShakeIntensity, or
                    // Enum.Parse throws.
                    injectMethod.GetAfterInjectShaking(currentSequence).Type =
                        (ShakeTypes)Enum.Parse(typeof(ShakeTypes), fluidicSettings.Shake.SelectedMode.ToString());
                    injectMethod.GetAfterInjectShaking(currentSequence).Intensity.Value =
                        (ShakeIntensity)Enum.Parse(typeof(ShakeIntensity), fluidicSettings.Shake.SelectedIntensity.ToString());
                }
                currentSequence += 1;
            }
            // Baseline reads are taken from the first fluidics setting, whether or not that
            // setting is used.
            injectMethod.BaselineReads.Value = settings.Fluidics.Settings.ElementAt(0).NumberOfBaselineReads;
            var outsideInjection = false;
            // The app setting defaults to the text of false. If the stored value does not parse as
            // a boolean, the method's OutsideInjection is left as it was.
            if (bool.TryParse(SettingsUtility.GetAppSetting("OutsideInjection", outsideInjection.ToString(CultureInfo.CurrentCulture)), out outsideInjection))
            {
                injectMethod.OutsideInjection = outsideInjection;
            }
        }

        /// <summary>
        /// Fills one sequence's parameters by name. Integration time is given in milliseconds and
        /// converted to seconds, so 500 becomes 0.5; a zero or negative value falls back to the
        /// parameter's minimum. The pulse count is written only when flashes per read is enabled,
        /// and it then takes the integration time value unconverted.
        /// </summary>
        private static void SetupSingleFluidicsSettings(IEnumerable<MethodParameter> parameters,
                                                        IFluidicSettings fluidicSettings,
                                                        MaxlineSensitivitySettings pmtSettings)
        {
            foreach (var parameter in parameters)
            {
                if (parameter.Name == InjectorChannel)
                {
                    parameter.Value = fluidicSettings.InjectorNumber;
                }
                else if (parameter.Name == InjectorVolume)
                {
                    parameter.Value = fluidicSettings.InjectVolume;
                }
                else if (parameter.Name == InjectorDelay)
                {
                    parameter.Value = fluidicSettings.DelayTime;
                }
                else if (parameter.Name == InjectorIntegration)
                {
                    parameter.Value = fluidicSettings.IntegrationTime > 0 ? fluidicSettings.IntegrationTime / 1000.0 : parameter.Min;
                }
                else if (parameter.Name == NrOfPulses && pmtSettings.IsFlashesPerReadEnable)
                {
                    parameter.Value = fluidicSettings.IntegrationTime;
                }
            }
        }

        /// <summary>
        /// Converts milliseconds from the sensitivity settings to seconds, so a 20 ms delay becomes
        /// 0.02, and each timed value goes through CheckMinMax with its parameter before it is
        /// assigned. Both the plain name and the first numbered name of integration time and of
        /// delay receive the first value.
        /// </summary>
        protected static void SetupMonoMethodNonWavelengthParameters(IDetectMethod method,
                                                                     ParadigmMoreSettings moreSettings,
                                                                     LmbSensitivitySettings pmtSettings)
        {
            foreach (var parameter in method.Parameters)
            {
                if (parameter.Name == InjectorIntegration || parameter.Name == "IntegrationTime1")
                {
                    CheckMinMax(pmtSettings.IntegrationTime / 1000.0, parameter);
                    parameter.Value = pmtSettings.IntegrationTime / 1000.0;
                }
                else if (parameter.Name == "Attenuation")
                {
                    parameter.Value = moreSettings.Attenuation;
                }
                else if (parameter.Name == "NrOfPulses")
                {
                    parameter.Value = pmtSettings.FlashesPerRead;
                }
                else if (parameter.Name == "Normalization")
                {
                    parameter.Value = moreSettings.Normalization;
                }
                else if (parameter.Name == "CrosstalkSuppr")
                {
                    parameter.Value = moreSettings.InterlacedReading;
                }
                else if (parameter.Name == "LedTime")
                {
                    // LED time is written as text in the current culture, so 250 ms becomes 0.25
                    // or 0,25 depending on the decimal separator.
                    parameter.Value = (pmtSettings.ExcitationTime / 1000.0).ToString(CultureInfo.CurrentCulture);
                }
                else if (parameter.Name == "IntegrationTime2")
                {
                    CheckMinMax(pmtSettings.IntegrationTimeSecond / 1000.0, parameter);
                    parameter.Value = pmtSettings.IntegrationTimeSecond / 1000.0;
                }
                else if (parameter.Name == InjectorDelay || parameter.Name == "Deley2MeasTime1")
                {
                    CheckMinMax(pmtSettings.MeasurementDelay / 1000.0, parameter);
                    parameter.Value = pmtSettings.MeasurementDelay / 1000.0;
                }
                else if (parameter.Name == "Deley2MeasTime2")
                {
                    CheckMinMax(pmtSettings.MeasurementDelaySecond / 1000.0, parameter);
                    parameter.Value = pmtSettings.MeasurementDelaySecond / 1000.0;
                }
            }
            // Gain is applied after the parameter loop, and only when the method exposes PMT gain.
            SetPmtGain(method, pmtSettings);
        }

        /// <summary>
        /// Maps the settings' gain mode onto the method. Normal maps to Medium, and a mode that is
        /// not listed leaves the gain type as it was.
        /// </summary>
        private static void SetPmtGain(IDetectMethod method, LmbSensitivitySettings pmtSettings)
        {
            if (method.PmtGain == null)
            {
                return;
            }

            switch (pmtSettings.PmtGainSetting)
            {
                case PmtSettingType.Attenuation:   // set attenuation
                    method.PmtGain.GainType = PmtGainType.AttenuationFilterOnly;
                    method.PmtGain.Attenuation.IsSelected = pmtSettings.IsAttenuationSelected;
                    // An attenuation level the method does not accept is ignored and the method
                    // keeps its current level, but the gain type and the selection are still set.
                    if (method.PmtGain.Attenuation.SelectedAttenuationLevel.IsValueLegal(pmtSettings.AttenuationFilter))
                    {
                        method.PmtGain.Attenuation.SelectedAttenuationLevel.Value = pmtSettings.AttenuationFilter;
                    }
                    break;

                case PmtSettingType.High:                // high sensitivity
                    method.PmtGain.GainType = PmtGainType.High;
                    break;

                case PmtSettingType.Normal:
                    method.PmtGain.GainType = PmtGainType.Medium;
                    break;

                case PmtSettingType.Manual:                // manual sensitivity
                    method.PmtGain.GainType = PmtGainType.Manual;
                    method.PmtGain.ManualGainValue.Value = pmtSettings.PmtVoltage;
                    break;

                case PmtSettingType.AutoSensitivity:
                    method.PmtGain.GainType = PmtGainType.Auto;
                    break;

                case PmtSettingType.Optimize:
                    method.PmtGain.GainType = PmtGainType.SearchOptimumGain;
                    break;
            }
        }
    }
}
