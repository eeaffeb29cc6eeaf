/*
 * Exposes a single getter for a spectral sweep's fixed wavelength.
 */
namespace SoftMaxPro.Readers.SettingsModel
{
    public interface ISpectralSweepSettings
    {
        double GetSpectralSweepFixedWavelength();
    }
}
