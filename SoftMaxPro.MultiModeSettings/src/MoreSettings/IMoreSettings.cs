/*
 * Declares two read-only views of read options: attenuation, normalization and interlaced reading,
 * and PMT timing with pulse count and on-the-fly detection. Neither interface has setters, so
 * callers only read these values.
 */
using Apex.Extensibility.Interfaces;

namespace SoftMaxPro.MultiModeSettings.MoreSettings
{
    /// <summary>
    /// Further read options.
    /// </summary>
    public interface IMoreSettings
    {
        int Attenuation { get; }
        bool Normalization { get; }
        bool InterlacedReading { get; }
    }

    /// <summary>
    /// PMT timing of a read; times in milliseconds.
    /// </summary>
    public interface IPMTSettings
    {
        double IntegrationTime { get; }
        double IntegrationTimeSecond { get; }
        double ExcitationTime { get; }
        double MeasurementDelay { get; }
        double MeasurementDelaySecond { get; }
        int NrOfPulses { get; }
        bool OnTheFlyDetection { get; }
        int OnTheFlyDetectionMode { get; }
        /// <summary>
        /// The one member here that is not a getter: it takes the read's detect method and returns
        /// nothing.
        /// </summary>
        void UpdateVisibility(IDetectMethod detectMethod);
    }
}
