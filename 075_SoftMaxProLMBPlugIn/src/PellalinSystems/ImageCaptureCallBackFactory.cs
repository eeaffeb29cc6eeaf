/*
 * Gives out the capture callback under its interface by delegating to
 * ImageCaptureCallBack.GenerateCallBack, which throws when the acquisition operation is null.
 */
using SoftMaxPro.LMBPlugIn.PellalinSystems.AutoExposure;

namespace SoftMaxPro.LMBPlugIn.PellalinSystems
{
    internal static class ImageCaptureCallBackFactory
    {
        internal static IImageCaptureCallBack GenerateExposureCallBack(IImageAcquisitionOperation imageAcquisitionOperation, IImageCaptureRequestParams imageCaptureRequestParams)
        {
            return ImageCaptureCallBack.GenerateCallBack(imageAcquisitionOperation, imageCaptureRequestParams);
        }
    }
}
