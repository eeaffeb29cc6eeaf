/*
 * Acquisition values for one channel: channel name, fine focus in micrometres, exposure in
 * milliseconds, and excitation/emission wavelength pair.
 */
namespace SoftMaxPro.LMBPlugIn.PellalinSystems
{
    internal interface IImageAcquisitionParameters
    {
        string ChannelName { get; }

        int FineFocusUM { get; }

        int ExposureMS { get; }
        ExcitationEmissionSmmWavelengthPair ExcitationEmissionWavelengthPair { get; }
    }
}
