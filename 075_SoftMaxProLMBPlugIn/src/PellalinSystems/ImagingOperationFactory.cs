/*
 * Builds an auto-exposure imaging operation. The capture callback is created first, so a null
 * acquisition operation throws before any operation object exists. The callback and the request
 * parameters are then handed to the new AutoExposureOperation.
 */
using SoftMaxPro.LMBPlugIn.PellalinSystems.AutoExposure;

namespace SoftMaxPro.LMBPlugIn.PellalinSystems
{
    internal static class ImagingOperationFactory
    {
        internal static IImagingOperation GetExposureImagingOperation
            (IImageCaptureRequestParams imageCaptureRequestParams, 
            IImageAcquisitionOperation imageAcquisitionOperation)
        {
            IImageCaptureCallBack imageCaptureCallBack = ImageCaptureCallBackFactory.GenerateExposureCallBack(imageAcquisitionOperation,imageCaptureRequestParams);
            return new AutoExposureOperation(imageCaptureRequestParams, imageCaptureCallBack);
        }
    }
}
