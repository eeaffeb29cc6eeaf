using System.Collections.Generic;

namespace SoftMaxPro.MultiModeSettings.WavelengthSettings
{
    /// <summary>
    /// Wavelength pairs of a read.
    /// </summary>
    public interface IWavelengthSettings
    {
        IList<double> GetWavelengths();
        IEnumerable<double> ExcitationWavelengths();
        IEnumerable<double> EmissionWavelengths();
        bool IsUseDefault { get; }
    }

    /// <summary>
    /// Selected excitation and emission bandwidths.
    /// </summary>
    public interface IBandwidthSettings
    {
        double SelectedExBandwidth { get; }
        double SelectedEmBandwidth { get; }
    }
}
