/*
 * Camera contract: initialize, start capturing with an image callback, stop, report errors by
 * event, expose retry counts.
 */
using System;

namespace Pellalin.CameraDevice
{
    public interface ICamera : ICameraImageCaptureRetryCount, IDisposable
    {
        event CameraError CameraErrorEvent;

        bool StartCapturing(int firstImageExposureMs, ImageReceived imageReceivedDelegate);
        bool StopCapturing();
        bool Initialize();
    }
}
