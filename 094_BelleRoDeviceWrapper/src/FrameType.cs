/*
 * Frame kinds: Snap is 0 and the others are negative, from -1 to -3.
 */
namespace BelleRo.DeviceWrapper
{
    public enum FrameType
    {
        Background = -1,
        Focus = -2,
        SequencePreview = -3,
        Snap = 0
    }
}
