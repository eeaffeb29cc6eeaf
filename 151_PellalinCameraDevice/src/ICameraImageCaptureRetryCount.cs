/*
 * Read-only counts of image capture retries and image errors.
 */
namespace Pellalin.CameraDevice
{
    public interface ICameraImageCaptureRetryCount
    {
        int NumberOfImageCaptureRetries { get; }
        int NumberOfImageErrors { get; }
    }
}
