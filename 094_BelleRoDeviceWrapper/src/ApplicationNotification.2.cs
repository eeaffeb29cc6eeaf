/*
 * Names five notification kinds, implicitly numbered 0 to 4 in declared order.
 */
namespace BelleRo.DeviceWrapper
{
    public enum ApplicationNotification
    {
        PositionChanged,
        ManualPositionChanged,
        ParameterChanged,
        OlympusAsyncStageMoveStarted,
        OlympusAsyncStageMoveEnded
    }
}
