/*
 * Internal flag for spectral optimizer use plus read-only bandwidth settings.
 */
namespace SoftMaxPro.ParadigmPlugIn.Settings
{
    internal interface ITuneWavelengthSettings
    {
        bool UseSpectralOptimizer { get; set; }

        ParadigmBandwidthSettings BandwidthSettings { get; }
    }
}
