/*
 * Checks whether kinetic timing settings are valid for a reader configuration and returns an error
 * message when they are not. IsTimingInError first refreshes the detection method and links the
 * kinetic settings to the reader settings. It then asks the reader settings to adjust the
 * calibrate interval, and only if that reports no error does it compare the number of reads with
 * the method's maximum cycle count. A static shared instance is available through Instance.
 */
using System;
using GALRARIX.CommonComponents.Logging;
using SoftMaxPro.Readers.SettingsModel;

namespace SoftMaxPro.ParadigmPlugIn.Settings
{
    public class KineticSettingsValidator
    {
        private static readonly KineticSettingsValidator _instance = new KineticSettingsValidator();

        public bool IsTimingInError(ParadigmKineticSettings kineticSettings, IMaxlineSettings maxlineSettings,
            out string errorString)
        {
            Utilities.DetectionMethodUtil.NotifyMethodOnLayoutChange(maxlineSettings);

            kineticSettings.RefreshSettings = maxlineSettings;

            // The minimum intervals arrive in milliseconds and are converted to seconds: 1500 ms
            // becomes 1.5.
            var minimumIntervalInSeconds = Convert.ToDouble(kineticSettings.GetMinimumIntervalInMilliseconds()) / 1000.0;
            var minimumIntervalBeginningCalibrateInSeconds = Convert.ToDouble(kineticSettings.GetMinimumIntervalCalibrateBeginningInMilliseconds())/1000.0;
            
            // Short-circuit: when the calibrate check reports an error, its message is kept and
            // the read-count check is skipped. Otherwise errorString is replaced by the read-count
            // check's message, which is empty when that check passes.
            return maxlineSettings.UpdateCalibrateIntervalBasedOnKineticIntervals(out errorString,kineticSettings.RunTimeInSeconds,
                                                                                    kineticSettings.TimeIntervalInSeconds,
                                                                                    minimumIntervalInSeconds,
                                                                                    minimumIntervalBeginningCalibrateInSeconds)
                || IsKineticNumberOfReadsGreaterThanMax(kineticSettings, maxlineSettings, out errorString);
        }

        /// <summary>
        /// Any exception from the cast or the property chain, such as settings that are not
        /// ParadigmFilterMaxReaderSetting, is logged at debug level. It is then treated as no
        /// error, with an empty message.
        /// </summary>
        private static bool IsKineticNumberOfReadsGreaterThanMax(ParadigmKineticSettings kineticSettings, IMaxlineSettings maxlineSettings, out string errorString)
        {
            errorString= string.Empty;
            var isKineticNumberOfReadsGreaterThanMax = false;
            try
            {
                isKineticNumberOfReadsGreaterThanMax = kineticSettings.NumberOfTimeSamples > ((ParadigmFilterMaxReaderSetting)maxlineSettings).DetectMethod.Kinetic.NrCycles.Max;
                if (isKineticNumberOfReadsGreaterThanMax)
                {
                    errorString = SoftMaxPro.ParadigmPlugIn.Properties.Resources.KineticNumberOfReadsGreaterThanMax;
                }
            }
            catch (Exception e)
            {
                LoggerFactory.Logger.Debug(e.ToString());
            }
            return isKineticNumberOfReadsGreaterThanMax;
        }

        /// <summary>
        /// Overload for callers that need only the result; the error message is discarded.
        /// </summary>
        public bool IsTimingInError(ParadigmKineticSettings kineticSettings, IMaxlineSettings maxlineSettings)
        {
            string err;
            return IsTimingInError(kineticSettings, maxlineSettings, out err);
        }

        // Singleton Implementation
        public static KineticSettingsValidator Instance
        {
            get { return _instance; }
        }
    }
}
