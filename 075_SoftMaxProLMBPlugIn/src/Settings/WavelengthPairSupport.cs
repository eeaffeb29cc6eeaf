/*
 * Decides whether a stored excitation/emission wavelength pair can be used with the wavelength
 * choices the current calibration offers. A lazily created singleton gets those choices from the
 * wavelength choice factory and checks the pair against each one in turn. An exact match ends the
 * search, and a compatible result is kept, with a later compatible result replacing an earlier
 * one. If neither happens, a not-supported result naming the pair is returned. The per-choice
 * check maps V0 transmitted-light, FITC and CY5 pairs onto a choice of the same kind and reports
 * everything else as not supported.
 */
using System.Globalization;
using SoftMaxPro.LMBPlugIn.PellalinSystems.ProgramData;
using SoftMaxPro.LMBPlugIn.Properties;

namespace SoftMaxPro.LMBPlugIn.Settings
{
    public class WavelengthPairSupport : IWavelengthPairSupport
    {
        #region Singleton.

        private WavelengthPairSupport()
        {}
        static volatile object mSingletonLock = new object();
        private static IWavelengthPairSupport mInstance;
        public static IWavelengthPairSupport Instance
        {
            get
            {
                // Same double-checked locking as the choice factory: an unlocked fast path, then a
                // recheck under the lock so that only one instance is created.
                if (mInstance != null)
                {
                    return mInstance;
                }
                lock (mSingletonLock)
                {
                    if (mInstance == null)
                    {
                        mInstance = new WavelengthPairSupport();
                    }
                }
                return mInstance;
            }
        }
        #endregion

        #region IWavelengthSupport Members

        public WavelengthCompatibilityCheckResult IsWavelengthPairCompatibleWithChoice(ExcitationEmissionWavelengthPair excitationEmissionWavelengthPair, IWavelengthChoice wavelengthChoice)
        {
            WavelengthCompatibilityCheckResult result = null;
            // Text describing the choice for messages; the null-conditional means a choice with no
            // emission wavelength prints an empty second value instead of failing.
            var channelInfo = "{" + wavelengthChoice.ExcitationWavelength().WavelengthNM + "," + wavelengthChoice.EmissionWavelength()?.WavelengthNM + "}";
            // Built before branching, so every exact or compatible result carries the pair taken
            // from the choice, not the caller's pair.
            var compatibleWavelengthPair = ExcitationEmissionWavelengthPair.CreateExcitationEmissionWavelengthPair(wavelengthChoice);
            // Order of the tests matters: the exact match is tested first, so a pair equal to the
            // choice never reaches the kind-specific branches below.
            if (excitationEmissionWavelengthPair.IsWavelengthPairSameAsChoice(wavelengthChoice))
            {
                result = WavelengthCompatibilityCheckResult.CreateExactMatchResult(compatibleWavelengthPair);
            }
            else if (ExcitationEmissionWavelengthPair.IsWavelengthPairForV0TL(excitationEmissionWavelengthPair))
            {
                // A V0 TL pair is compatible only with a TL choice; against any other choice it is
                // reported as transmitted light not supported.
                if (ExcitationEmissionWavelengthPair.IsWavelengthChoiceForTL(wavelengthChoice))
                {
                    result = WavelengthCompatibilityCheckResult.CreateCompatibleResult(compatibleWavelengthPair, Resources.V0TLCompatibilityMessage);
                }
                else
                {
                    result = WavelengthCompatibilityCheckResult.CreateNotSupportedResult(Resources.TransmittedLightText, channelInfo);
                }

            }
            else if (ExcitationEmissionWavelengthPair.IsWavelengthPairForTL(excitationEmissionWavelengthPair))
            {
                // Reached only by TL pairs that are neither V0 nor an exact match, and these are
                // not supported even when the choice is TL.
                result = WavelengthCompatibilityCheckResult.CreateNotSupportedResult(Resources.TransmittedLightText, channelInfo);
            }
            else if (ExcitationEmissionWavelengthPair.IsWavelengthPairForFitc(excitationEmissionWavelengthPair))
            {
                if (ExcitationEmissionWavelengthPair.IsWavelengthChoiceForFitc(wavelengthChoice))
                {
                    result = WavelengthCompatibilityCheckResult.CreateCompatibleResult(compatibleWavelengthPair, Resources.V0FitcCompatibilityMessage);
                }
                else
                {
                    result = WavelengthCompatibilityCheckResult.CreateNotSupportedResult("{" + excitationEmissionWavelengthPair.ExcitationWavelength + "," + excitationEmissionWavelengthPair.EmissionWavelength + "}", channelInfo);
                }

            }
            else if (ExcitationEmissionWavelengthPair.IsWavelengthPairForCY5(excitationEmissionWavelengthPair))
            {
                if (ExcitationEmissionWavelengthPair.IsWavelengthChoiceForCY5(wavelengthChoice))
                {
                    result = WavelengthCompatibilityCheckResult.CreateCompatibleResult(compatibleWavelengthPair, Resources.V0FitcCompatibilityMessage);
                }
                else
                {
                    result = WavelengthCompatibilityCheckResult.CreateNotSupportedResult("{" + excitationEmissionWavelengthPair.ExcitationWavelength + "," + excitationEmissionWavelengthPair.EmissionWavelength + "}", channelInfo);
                }
            }
            else
            {
                // A pair of no recognised kind is reported with its own excitation and emission
                // values as the channel text.
                result = WavelengthCompatibilityCheckResult.CreateNotSupportedResult("{" + excitationEmissionWavelengthPair.ExcitationWavelength + "," + excitationEmissionWavelengthPair.EmissionWavelength + "}", channelInfo);
            }

            return result;
        }

        public WavelengthCompatibilityCheckResult IsWavelengthPairSupportedOnCurrentInstrument(ExcitationEmissionWavelengthPair excitationEmissionWavelengthPair)
        {
            // The calibration wavelengths and the choice list are fetched again on every call;
            // nothing is cached here.
            ISmmWavelengths dyeWavelengths = SmmCalibrationFactory.Instance.GetWavelengths();

            var wavelengthPairValidator = WavelengthChoiceFactoryFactory.GetWavelengthChoiceFactory();

            var availablePairsOnCurrentInstrument = wavelengthPairValidator.GetWavelengthChoice(dyeWavelengths);

            WavelengthCompatibilityCheckResult checkResult = null;
            // For example, with choices [TL, FITC, CY5] and a non-exact FITC pair: TL gives not
            // supported, FITC gives compatible and is kept, and CY5 gives not supported and is
            // ignored, so the FITC result is returned.
            foreach (var watchPairOnInstrument in availablePairsOnCurrentInstrument)
            {
                var wavelengthCompatibilityCheckResult = IsWavelengthPairCompatibleWithChoice(excitationEmissionWavelengthPair, watchPairOnInstrument);
                if (wavelengthCompatibilityCheckResult.CompatibilityResult == CompatibilityResult.ExactMatch)
                {
                    checkResult = wavelengthCompatibilityCheckResult;
                    break;
                }
                if (wavelengthCompatibilityCheckResult.CompatibilityResult == CompatibilityResult.Compatible)
                {
                    checkResult = wavelengthCompatibilityCheckResult;
                }
            }

            // Reached when there are no choices or none fits; the per-choice not-supported
            // messages are dropped in favour of one not-found message.
            if (checkResult == null)
            {
                checkResult = WavelengthCompatibilityCheckResult.CreateNotSupportedResult(string.Format(CultureInfo.CurrentCulture, Resources.ChannelNotFoundInInstrumentMessage, "{" + excitationEmissionWavelengthPair.ExcitationWavelength + "," + excitationEmissionWavelengthPair.EmissionWavelength + "}"));
            }
            return checkResult;
        }
        #endregion
    }

    /// <summary>
    /// Static entry point that returns the shared wavelength pair support singleton.
    /// </summary>
    public static class WavelengthPairSupportFactory
    {
        public static IWavelengthPairSupport GetWavelengthPairSupport()
        {
            return WavelengthPairSupport.Instance;
        }
    }
}
