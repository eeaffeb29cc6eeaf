namespace SoftMaxPro.ReadersCommon.Interfaces
{
    /// <summary>
    /// This interface defines dark adapt settings for instruments which support it.
    /// </summary>
    public interface IDarkAdaptSettings
    {
        /// <summary>
        /// Minimum and maximum bound the allowed DarkAdaptDelayInSeconds.
        /// </summary>
        int MinimumDarkAdaptDelay { get; }

        int MaximumDarkAdaptDelay { get; }

        bool DarkAdaptOn { get; set; }

        int DarkAdaptDelayInSeconds { get; set; }
    }
}
