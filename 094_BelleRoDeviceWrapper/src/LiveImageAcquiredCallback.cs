/*
 * Delegate with no parameters and no return value, for live-image notifications.
 */
namespace BelleRo.DeviceWrapper
{
    public delegate void LiveImageAcquiredCallback();
}
