using Apex.Extensibility.Interfaces;

namespace SoftMaxPro.MultiModeSettings
{
    /// <summary>
    /// Plate shaking before the first read and between kinetic reads.
    /// </summary>
    public interface IAutomixSettings
    {
        bool IsKinetic { get; }
        bool BeforeFirstReadSelected { get; }
        ShakeTypes ShakeMode { get; }
        ShakeIntensity ShakeIntensity { get; }
        int BeforeFirstReadDuration { get; }
        bool IsShakeBetweenReads { get; }
        ShakeTypes BetweenReadsShakeMode { get; }
        ShakeIntensity BetweenReadsShakeIntensity { get; }
        int BetweenReadsReadDuration { get; }
    }
}
