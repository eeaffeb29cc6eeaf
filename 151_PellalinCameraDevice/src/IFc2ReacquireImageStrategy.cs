/*
 * Recovers an image after a FlyCapture2 exception and returns an error code; a settable
 * cancellation check can end its retries early.
 */
using Pellalin.CameraDevice.ErrorHandling;
using FlyCapture2Managed;
using System;

namespace Pellalin.CameraDevice
{
    internal interface IFc2ReacquireImageStrategy
    {
        AssemblyErrorCodes RecaptureImageOnFc2Exception(FC2Exception exception, Format7Info format7Info, ref ManagedImage image);
        void SetIsImageCaptureCanceledDelegate(Func<bool> funcIsImageCaptureCanceled);
    }
}
