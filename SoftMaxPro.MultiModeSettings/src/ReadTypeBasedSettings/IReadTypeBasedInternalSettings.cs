using System.Collections.Generic;

namespace SoftMaxPro.MultiModeSettings.ReadTypeBasedSettings
{
    /// <summary>
    /// Settings of a read, as the protocols of its read type need them.
    /// </summary>
    public interface IReadTypeBasedInternalSettings
    {
        IEnumerable<double> EmissionWavelengths();
        bool IsSpeedReadEnabled();
        bool IsPathCheckSelected();
        bool IsReadOrderWell();
        int GetNumberOfSpectralSamples();
        int GetNumberOfTimeSamples();
        double TimeIntervalInSeconds();
    }
}
