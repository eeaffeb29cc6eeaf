using BelleRo.DeviceWrapper;

namespace BelleRo.Hardware
{
    /// <summary>
    /// The driver frame a camera call works on: the snap frame, or the focus frame that live mode
    /// streams into.
    /// </summary>
    internal enum DataFrame
    {
        Current = FrameType.Snap,
        Live = FrameType.Focus
    }
}
