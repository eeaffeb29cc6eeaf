/*
 * Carries the outcome of checking a wavelength pair against an instrument choice: a compatibility
 * level, a user-facing message and, when the pair is usable, the pair to use. Instances come only
 * from the static factory methods through the private constructor, and every property has a
 * private setter, so a result does not change after creation. Not-supported results carry a null
 * pair, and an exact match carries an empty message.
 */
using System.Globalization;
using SoftMaxPro.LMBPlugIn.Properties;

namespace SoftMaxPro.LMBPlugIn.Settings
{
    public class WavelengthCompatibilityCheckResult
    {
        public CompatibilityResult CompatibilityResult
        {
            get;
            private set;
        }

        /// <summary>
        /// Contains message like Choice is Compatible on Channel.
        /// </summary>
        public string Message
        {
            get;
            private set;
        }

        public ExcitationEmissionWavelengthPair CompatibleWavelengthPair
        {
            get; 
            private set;
        }

        public static WavelengthCompatibilityCheckResult CreateExactMatchResult(ExcitationEmissionWavelengthPair compatibleWavelengthPair)
        {
            return new WavelengthCompatibilityCheckResult(CompatibilityResult.ExactMatch, string.Empty, compatibleWavelengthPair);
        }

        public static WavelengthCompatibilityCheckResult CreateNotSupportedResult(string channelInfo, string choiceInfo)
        {
            // channelInfo is passed as format argument 0 and choiceInfo as argument 1, formatted
            // with the current culture.
            var message = string.Format(CultureInfo.CurrentCulture, Resources.ChannelNotCompatibleForChoice, channelInfo, choiceInfo);
            return new WavelengthCompatibilityCheckResult(CompatibilityResult.NotSupported, message, null);
        }

        public static WavelengthCompatibilityCheckResult CreateCompatibleResult(ExcitationEmissionWavelengthPair compatibleWavelengthPair, string message)
        {
            return new WavelengthCompatibilityCheckResult(CompatibilityResult.Compatible, message, compatibleWavelengthPair);
        }

        /// <summary>
        /// Used when the caller has already composed the full message, such as the
        /// channel-not-found text.
        /// </summary>
        public static WavelengthCompatibilityCheckResult CreateNotSupportedResult(string message)
        {
            return new WavelengthCompatibilityCheckResult(CompatibilityResult.NotSupported, message, null);
        }

        private WavelengthCompatibilityCheckResult(CompatibilityResult result, string message, ExcitationEmissionWavelengthPair compatibleWavelengthPair)
        {
            CompatibilityResult = result;
            Message = message;
            CompatibleWavelengthPair = compatibleWavelengthPair;
        }
    }

}
