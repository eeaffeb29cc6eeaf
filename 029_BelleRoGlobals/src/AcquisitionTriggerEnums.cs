/*
 * Enums for acquisition dimensions and trigger kinds; dimension values run from Channel at zero
 * through Z at three.
 */
namespace BelleRo.Globals
{
    public enum AcquisitionTriggerDimension
    {
        Channel = 0,
        Stage,
        Time,
        Z,
    };

    public enum AcquisitionTriggerType
    {
        TimePoint,
        Channel,
        Special,

        // The names 025 (BelleRo.Acquisition) uses.
        None,
        Time,
    };
}
