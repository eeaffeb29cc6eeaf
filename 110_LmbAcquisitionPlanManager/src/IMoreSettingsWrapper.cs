/*
 * Exposes three on/off read options, each paired with a read-only flag telling whether the option
 * is supported.
 */
namespace LmbAcquisitionPlanManager
{
    public interface IMoreSettingsWrapper
    {
        bool Attenuation { get; set; }

        bool AttenuationSupported { get; }

        bool Normalization { get; set; }

        bool NormalizationSupported { get; }

        bool InterlacedReading { get; set; }

        bool InterlacedReadingSupported { get; }
    }
}
