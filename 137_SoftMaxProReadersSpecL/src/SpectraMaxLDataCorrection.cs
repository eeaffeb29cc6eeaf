/*
 * Converts raw PMT signals into corrected luminescence values, using calibration constants from
 * the hardware properties and the sensitivity and timing settings. DoDataCorrection picks a path
 * by PMT mode: analog, photon counting, or auto-range, which blends the analog and digital
 * results. The analog and digital paths share one chain. They subtract a dark level, multiply by
 * the LED intensity, knist and knorm factors, add a dark offset, and divide by the scale factor.
 * Each handled call also records the method used in _mLastCorrectionMode.
 */
namespace SoftMaxPro.ReadersSpecL
{
    using System;

    using SoftMaxPro.Readers.SettingsModel;
    using SoftMaxPro.ReadersSpecLSettings;
    using SoftMaxPro.ReadersSpecLSettings.Interface;

    public class SpectraMaxLDataCorrection
    {
        private readonly SpectraMaxLSettings _mSettings;
        private readonly SpecLHardwareInfo _mHardwareInfo;
        private readonly SpecLHardwareProperties _mHardwareProperties;
        private DataCorrectionMethod _mLastCorrectionMode;

        public SpectraMaxLDataCorrection(SpectraMaxLSettings settings, SpecLHardwareInfo hardwareInfo, SpecLHardwareProperties hardwareProperties)
        {
            _mLastCorrectionMode = DataCorrectionMethod.None;
            _mSettings = settings;
            _mHardwareInfo = hardwareInfo;
            _mHardwareProperties = hardwareProperties;
        }

        /// <summary>
        /// Modes other than analog, photon counting and auto-range fall back on the tag: "L" in any
        /// case takes the analog-low path and "P" the auto-range path. Any other tag returns NaN
        /// and leaves the last correction mode as it was.
        /// </summary>
        public double DoDataCorrection(int actionNo, string tag, double sigAnalog, double sigDigital, int pmtIndex)
        {
            double result = double.NaN;

            switch (_mSettings.SensitivitySettings.PmtMode)
            {
                case PmtModes.Analog:
                    _mLastCorrectionMode = DataCorrectionMethod.AnalogLow;
                    result = DoAnalogDataCorrection(_mLastCorrectionMode, sigAnalog, pmtIndex, SpecLApertureType.LumiAperUnknown);
                    break;
                case PmtModes.Photoncounting:
                    result = DoPhotonCountCorrection(actionNo, sigDigital, pmtIndex);
                    _mLastCorrectionMode = DataCorrectionMethod.None;
                    break;
                case PmtModes.Autorange:
                    result = DoAutoRangeDataCorrection(actionNo, sigAnalog, sigDigital, pmtIndex, SpecLApertureType.LumiAperUnknown);
                    _mLastCorrectionMode = DataCorrectionMethod.AnalogPlat;
                    break;
                default:
                    // this may have an inventive way of determining the state,
                    // and if it cannot determine the state, it
                    // updates the _mLastCorrectionMode, so that it uses the same used for a previous P-read well.
                    if (tag.Equals("L", StringComparison.OrdinalIgnoreCase))
                    {
                        _mLastCorrectionMode = DataCorrectionMethod.AnalogLow;
                        result = DoAnalogDataCorrection(_mLastCorrectionMode, sigAnalog, pmtIndex, SpecLApertureType.LumiAperUnknown);
                    }
                    else if (tag.Equals("P", StringComparison.OrdinalIgnoreCase))
                    {
                        result = DoAutoRangeDataCorrection(actionNo, sigAnalog, sigDigital, pmtIndex, SpecLApertureType.LumiAperUnknown);
                        _mLastCorrectionMode = DataCorrectionMethod.AnalogPlat;
                    }

                    break;
            }

            return result;
        }

        /// <summary>
        /// Returns NaN when the time settings are not SpectraMaxL ones. Without custom correction,
        /// the result is only the raw count divided by the integration time for this action.
        /// </summary>
        private double DoPhotonCountCorrection(int actionNo, double sigDigital, int pmtIndex)
        {
            var ts = (_mSettings.TimeBasedSettings as SpectraMaxLTimeBasedSettings);
            if(ts == null)
            {
                return double.NaN;
            }

            double intTime = GetIntegrationTime(actionNo, ts);

            // STEP 1
            double digitalCorr = sigDigital / intTime;

            // readers in this version support only the 'custom' corrections
            // that are actually applied in other places.
            if (!_mSettings.SensitivitySettings.UseCustomCorrection)
            {
                return digitalCorr;
            }

            // STEP 2
            double deadTime = GetPmtDeadTime(_mHardwareProperties, pmtIndex);
            // Dead-time correction: with 1,000,000 counts/s and a 20 ns dead time, 1e6 / (1 -
            // 0.02) gives about 1,020,408.
            double deadTimeCorrection = digitalCorr / (1 - digitalCorr * deadTime);

            // STEP 3
            double pmtNoiseCount = _mHardwareProperties.GetPmtPropertyValue(SpecLNvramEnum.DetDarkCounts, pmtIndex); // [detectorName]nse
            double darkCountCorr = (deadTimeCorrection - pmtNoiseCount);

            // STEP 4
            SpecLNvramEnum custCalEnum = (_mSettings.SensitivitySettings.CustomCalibrationToUse == 1) ? SpecLNvramEnum.detectorRLU1DigPerM2s : SpecLNvramEnum.detectorRLU2DigPerM2s;
            // A CustomCalibrationToUse of 1 selects the first custom factor, and any other value
            // selects the second.
            double intensityFactor = _mHardwareProperties.GetPmtPropertyValue(custCalEnum, pmtIndex);
            double imageCustomCut = darkCountCorr * intensityFactor;

            // STEP 5
            double detectorOffsetDigital = GetPmtDarkOffsetAddProperty(pmtIndex);
            double offsetAdd = imageCustomCut + detectorOffsetDigital;

            // STEP 6
            double scaleFactor = _mHardwareProperties.GetPropertyValue(SpecLNvramEnum.scalefact);
            // A zero scale factor is treated as 1, which leaves the value unscaled.
            if (scaleFactor == 0)
            {
                scaleFactor = 1;
            }

            return offsetAdd / scaleFactor;
        }

        /// <summary>
        /// The analog result is computed first, and above 1.5E8 the digital path is skipped.
        /// Otherwise the choice rests on the dead-time-corrected rate, taken before dark
        /// subtraction, compared with the crossover limits, which are stored in millions and scaled
        /// by 1E6.
        /// </summary>
        private double DoAutoRangeDataCorrection(int actionNo, double sigAnalog, double sigDigital, int pmtIndex, SpecLApertureType aperture)
        {
            // determine the analog correction.
            double analogCorr = DoAnalogDataCorrection(DataCorrectionMethod.AnalogPlat, sigAnalog, pmtIndex, aperture);
            if (analogCorr > 1.5E8) 
            {
                return analogCorr;
            }

            // if we are here, then also calculate the digital correction.
            double digitalCorrInRluPerS = 0d;
            double digitalCorr = DoDigitalDataCorrection(actionNo, sigDigital, pmtIndex, ref digitalCorrInRluPerS);

            double pmtCrossEndInRLUperS = GetPmtCrossRluHigh(_mHardwareProperties, pmtIndex); 
            if (digitalCorrInRluPerS > pmtCrossEndInRLUperS)
            {
                return analogCorr;
            }

            double pmtCrossInRLUperS = GetPmtCrossRluLow(_mHardwareProperties, pmtIndex);
            // Below the low limit, or when the limits leave no window, the digital result is used.
            // Between the limits, the result moves linearly from digital to analog: with limits of
            // 1e6 and 3e6 and a rate of 2e6, it is the mean of the two.
            if (digitalCorrInRluPerS < pmtCrossInRLUperS || pmtCrossEndInRLUperS <= pmtCrossInRLUperS)
            {
                return digitalCorr;
            }

            // interpolate between the digital and analog
            return digitalCorr + ((analogCorr - digitalCorr) * (digitalCorrInRluPerS - pmtCrossInRLUperS) / (pmtCrossEndInRLUperS - pmtCrossInRLUperS));
        }

        /// <summary>
        /// corrMethod picks the dark level: AnalogLow uses the low value and any other method the
        /// plateau value. It also picks the matching LED constant through GetKinstLedEnum.
        /// </summary>
        private double DoAnalogDataCorrection(DataCorrectionMethod corrMethod, double sigAnalog, int pmtIndex, SpecLApertureType aperture)
        {
            // GET THE DARK SIGNAL
            SpecLNvramEnum plsDarkVal = (corrMethod == DataCorrectionMethod.AnalogLow) ? SpecLNvramEnum.DetDarkOffPlsLow : SpecLNvramEnum.DetDarkOffPlsPlat;
            double darkVal = _mHardwareProperties.GetPmtPropertyValue(plsDarkVal, pmtIndex);
            double analogCorr = sigAnalog - darkVal;
            // Negative values after dark subtraction are clamped to zero, so the later factors
            // start from zero rather than from a negative value.
            if (analogCorr < 0d)
            {
                analogCorr = 0;
            }

            // ---------------------------------------------------------------
            // GET THE LED INTENSITY CORRECTION
            int ledIndex = _mSettings.SensitivitySettings.RluCalWaveIndex;
            // The LED factor depends on the PMT, on the calibration LED index from the settings,
            // and on the constant chosen for this method and aperture.
            SpecLNvramEnum ledCutIndexEnum = GetKinstLedEnum(corrMethod, aperture);
            double ledIntCorr = _mHardwareProperties.GetLedPropertyValue(ledCutIndexEnum, pmtIndex, ledIndex);
            analogCorr *= ledIntCorr;

            // ---------------------------------------------------------------
            // GET THE LED WAVE DEPENDENT CORRECTION
            // if user changes setting of cal wavelength (1,2,3 or 4), then use KHNIxx
            analogCorr *= _mHardwareProperties.GetPropertyValue(GetKnistEnum(ledIndex));

            // ---------------------------------------------------------------
            // GET THE KNORM = 1000
            analogCorr *= _mHardwareProperties.GetPropertyValue(SpecLNvramEnum.knorm);

            // ---------------------------------------------------------------
            // GET THE DARK COUNT ADD FROM DARKOFFADD ---> AnDRKADD ---> ? CHART
            // DarkOffAdd is the darkcount y-intercept in RLUs/second/M^2
            double detDarkOffsetAdd = GetPmtDarkOffsetAddProperty(pmtIndex);
            analogCorr += detDarkOffsetAdd;

            // ---------------------------------------------------------------
            // GET THE KSCALEFACT
            double scaleFactor = _mHardwareProperties.GetPropertyValue(SpecLNvramEnum.scalefact);
            analogCorr /= scaleFactor;
            return analogCorr;
        }

        /// <summary>
        /// Mirrors the analog chain for the photon-counting signal. deadTimeCorr receives the rate
        /// after dead-time correction and before dark subtraction, which the auto-range choice
        /// compares with its limits. When the time settings are missing, the method returns NaN and
        /// leaves deadTimeCorr unchanged.
        /// </summary>
        private double DoDigitalDataCorrection(int actionNo, double sigDigital, int pmtIndex, ref double deadTimeCorr)
        {
            var ts = (_mSettings.TimeBasedSettings as SpectraMaxLTimeBasedSettings);
            if (ts == null)
            {
                return double.NaN;
            }

            double intTime = GetIntegrationTime(actionNo, ts);

            // STEP 1
            double digitalCorr = sigDigital / intTime;

            // STEP 2
            double deadTime = GetPmtDeadTime(_mHardwareProperties, pmtIndex);
            digitalCorr /= 1 - (digitalCorr * deadTime);
            deadTimeCorr = digitalCorr;

            // STEP 3
            // apply inverse intensity correction for this instrument
            double pmtNoiseCount = _mHardwareProperties.GetPmtPropertyValue(SpecLNvramEnum.DetDarkCounts, pmtIndex); // [detectorName]nse
            digitalCorr -= pmtNoiseCount;

            // STEP 4
            // GET THE LED INTENSITY CORRECTION
            int ledIndex = _mSettings.SensitivitySettings.RluCalWaveIndex;
            // The Digital method selects the digital LED constant, and the aperture is resolved
            // from the hardware.
            SpecLNvramEnum ledCutIndexEnum = GetKinstLedEnum(DataCorrectionMethod.Digital, SpecLApertureType.LumiAperUnknown);
            double ledIntCorr = _mHardwareProperties.GetLedPropertyValue(ledCutIndexEnum, pmtIndex, ledIndex);
            digitalCorr *= ledIntCorr; 

            // ---------------------------------------------------------------
            // GET THE LED WAVE DEPENDENT CORRECTION
            // if user changes setting of cal wavelength (1,2,3 or 4), then use KHNIxx
            digitalCorr *= _mHardwareProperties.GetPropertyValue(GetKnistEnum(ledIndex));

            // ---------------------------------------------------------------
            // GET THE KNORM = 1000
            digitalCorr *= _mHardwareProperties.GetPropertyValue(SpecLNvramEnum.knorm);

            // ---------------------------------------------------------------
            // GET THE DARK COUNT ADD IN PHOTON COUNT
            // DarkOffAdd is the darkcount y-intercept in RLUs/second/M^2
            double detDarkOffsetAdd = GetPmtDarkOffsetAddProperty(pmtIndex);
            digitalCorr += detDarkOffsetAdd;

            // ---------------------------------------------------------------
            // GET THE KSCALEFACTOR
            if (digitalCorr < 0)
            {
                // A negative total returns 0 before scaling, whereas the analog path clamps only
                // right after dark subtraction.
                return 0;
            }

            double scaleFactor = _mHardwareProperties.GetPropertyValue(SpecLNvramEnum.scalefact);
            digitalCorr /= scaleFactor;

            return digitalCorr;
        }

        private static double GetPmtDeadTime(SpecLHardwareProperties properties, int pmtIndex)
        {
            // The stored dead time is in nanoseconds, and dividing by 1E9 gives seconds, so 20
            // becomes 2e-8.
            return properties.GetPmtPropertyValue(SpecLNvramEnum.DetDeadTime, pmtIndex) / 1E9;
        }

        private static double GetPmtCrossRluHigh(SpecLHardwareProperties properties, int pmtIndex)
        {
            return properties.GetPmtPropertyValue(SpecLNvramEnum.DetCrossRluHigh, pmtIndex) * 1E6;
        }

        private static double GetPmtCrossRluLow(SpecLHardwareProperties properties, int pmtIndex)
        {
            return properties.GetPmtPropertyValue(SpecLNvramEnum.DetCrossRluLow, pmtIndex) * 1E6;
        }

        private double GetIntegrationTime(int actionNo, SpectraMaxLTimeBasedSettings timeBasedSettings)
        {
            double intgTime;
            // Only the first action of a probe read uses the pre-measurement time; every other
            // action uses the main measurement time.
            if ((_mSettings.ReadTypeSpecL == ReadTypeSpecL.Probe) && (actionNo == 1))
            {
                intgTime = timeBasedSettings.PreMeasurementTimeInSeconds;
            }
            else
            {
                intgTime = timeBasedSettings.MainMeasurementTimeInSeconds;
            }

            return intgTime;
        }

        /// <summary>
        /// Uses the per-PMT dark offset and falls back to the instrument-wide value when that is
        /// zero.
        /// </summary>
        private double GetPmtDarkOffsetAddProperty(int pmtIndex)
        {
            double value = _mHardwareProperties.GetPmtPropertyValue(SpecLNvramEnum.DetDarkOffAdd, pmtIndex);
            if (value == 0)
            {
                value = _mHardwareProperties.GetPropertyValue(SpecLNvramEnum.darkoffadd);
            }

            return value;
        }

        /// <summary>
        /// LED indices 0, 1 and 2 map to knist1 through knist3; any other value, including a
        /// negative one, maps to knist4.
        /// </summary>
        private static SpecLNvramEnum GetKnistEnum(int ledIndex)
        {
            // spectra specific array
            if (ledIndex == 0)
            {
                return SpecLNvramEnum.knist1;
            }

            if (ledIndex == 1)
            {
                return SpecLNvramEnum.knist2;
            }

            if (ledIndex == 2)
            {
                return SpecLNvramEnum.knist3;
            }

            return SpecLNvramEnum.knist4;
        }

        /// <summary>
        /// The calibration light source always uses intensLedLumi. Otherwise an unknown aperture
        /// falls back to the hardware's aperture. The 384 aperture selects the 384 constants and
        /// any other aperture the 96 ones, using the AnalogLow or AnalogPlat constant, or the
        /// digital constant for any other method.
        /// </summary>
        private SpecLNvramEnum GetKinstLedEnum(DataCorrectionMethod corrMethod, SpecLApertureType aperture)
        {
            if (corrMethod == DataCorrectionMethod.CalLightSource)
            {
                return SpecLNvramEnum.intensLedLumi;
            }

            // applying the PsMode to the correction
            SpecLApertureType effectiveAperture = aperture == SpecLApertureType.LumiAperUnknown ? _mHardwareInfo.Aperture : aperture;

            if (effectiveAperture == SpecLApertureType.LumiAper384)
            {
                if (corrMethod == DataCorrectionMethod.AnalogLow)
                {
                    return SpecLNvramEnum.KinstLedAnaLow384;
                }

                return corrMethod == DataCorrectionMethod.AnalogPlat ? SpecLNvramEnum.KinstLedAnaPlat384 : SpecLNvramEnum.KinstLedDig384;
            }

            if (corrMethod == DataCorrectionMethod.AnalogLow)
            {
                return SpecLNvramEnum.KinstLedAnaLow96;
            }

            return corrMethod == DataCorrectionMethod.AnalogPlat ? SpecLNvramEnum.KinstLedAnaPlat96 : SpecLNvramEnum.KinstLedDig96;
        }
    }
}
