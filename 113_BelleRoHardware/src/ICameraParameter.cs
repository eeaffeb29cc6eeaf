/*
 * Declares a parameter bound to a camera device, with a flag for streaming usage.
 */
using BelleRo.DeviceWrapper;

namespace BelleRo.Hardware
{
    public interface ICameraParameter
    {
        ICameraDevice Camera { get; }
        bool IsStreamingUsage { get; }
    }
}
