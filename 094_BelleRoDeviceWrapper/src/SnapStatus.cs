/*
 * Snap states numbered 0 to 3: inactive, exposing, transferring, error.
 */
namespace BelleRo.DeviceWrapper
{
    public enum SnapStatus
    {
        Inactive,
        Exposing,
        Transferring,
        Error
    }
}
