/*
 * Adds reset and increment operations to the read-only retry and error counts.
 */
namespace Pellalin.CameraDevice
{
    public interface ICameraImageCaptureRetryMetrics : ICameraImageCaptureRetryCount
    {
        void Reset();

        int IncrementNumberOfImageCaptureRetries();
        int IncrementNumberOfImageErrors();
    }
}
