/*
 * Two counters for image capture retries and image errors. Each Increment method returns the new
 * value, so the first call after construction or Reset returns 1; Reset sets both counters to 0.
 * Nothing here is locked.
 */
namespace Pellalin.CameraDevice
{
    internal class CameraImageCaptureRetryMetrics : ICameraImageCaptureRetryMetrics, ICameraImageCaptureRetryCount
    {
        internal CameraImageCaptureRetryMetrics()
        {
            NumberOfImageCaptureRetries = 0;
        }

        public int NumberOfImageCaptureRetries { get; private set; }
        public int NumberOfImageErrors { get; private set; }
        public void Reset()
        {
            NumberOfImageCaptureRetries = 0;
            NumberOfImageErrors = 0;
        }
        public int IncrementNumberOfImageCaptureRetries()
        {
            return NumberOfImageCaptureRetries = NumberOfImageCaptureRetries + 1;
        }
        public int IncrementNumberOfImageErrors()
        {
            return NumberOfImageErrors = NumberOfImageErrors + 1;
        }
    }
}
