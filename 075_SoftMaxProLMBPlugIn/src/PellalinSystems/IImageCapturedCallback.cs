/*
 * Callback object with a SetData entry point and an ImageCaptured event, both carrying
 * CapturedImageInfo.
 */
namespace SoftMaxPro.LMBPlugIn.PellalinSystems
{
    internal delegate void ImageResultsHandler(CapturedImageInfo capturedImageInfo);

    internal interface IImageCapturedCallback
    {
        event ImageResultsHandler ImageCaptured;

        void SetData(CapturedImageInfo capturedImageInfo);
    }
}
