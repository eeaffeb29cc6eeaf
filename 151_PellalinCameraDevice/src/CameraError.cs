/*
 * Delegate signature for camera error events, carrying the component error in its event arguments.
 */
namespace Pellalin.CameraDevice
{
    public delegate void CameraError(object sender, CameraErrorEventArgs eventArgs);
}
