/*
 * Holds one channel's image capture settings: a channel name, a fine focus value, an exposure
 * value and an excitation/emission wavelength pair. Instances come only from Create, which returns
 * null when no wavelength pair is given, so callers must check for null. Properties are set once
 * in the private constructor and have no public setters.
 */
using BelleRo.Utilities;
using SoftMaxPro.LMBPlugIn.Settings;

namespace SoftMaxPro.LMBPlugIn.PellalinSystems
{
    internal class ImageAcquisitionParameters : IImageAcquisitionParameters
    {
        public string ChannelName
        {
            get;
            private set;
        }

        public int FineFocusUM
        {
            get;
            private set;
        }

        public ExcitationEmissionSmmWavelengthPair ExcitationEmissionWavelengthPair
        {
            get;
            private set;
        }

        public int ExposureMS
        {
            get;
            private set;
        }

        private ImageAcquisitionParameters(string channelName,
            int fineFocusUM, int exposureMS,
            ExcitationEmissionSmmWavelengthPair excitationEmissionWavelengthPair)
        {
            ChannelName = channelName;
            FineFocusUM = fineFocusUM;
            ExposureMS = exposureMS;
            ExcitationEmissionWavelengthPair = excitationEmissionWavelengthPair;
        }

        public static IImageAcquisitionParameters
            Create(string channelName, int fineFocusUM, int exposureMS,
            ExcitationEmissionSmmWavelengthPair excitationEmissionWavelengthPair)
        {
            // A null wavelength pair gives null rather than an object; the channel name and the
            // integer values are not checked.
            if (excitationEmissionWavelengthPair != null)
                return new ImageAcquisitionParameters(channelName, fineFocusUM,
                    exposureMS, excitationEmissionWavelengthPair);
            else
                return null;
        }
    }
}
