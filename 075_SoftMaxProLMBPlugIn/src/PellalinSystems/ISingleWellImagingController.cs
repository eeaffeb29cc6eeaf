/*
 * Controller that requests images for an array of capture requests and delivers them to the given
 * callback.
 */
#region Using Directives

using GALRARIX.CommonComponents.ErrorHandling;

#endregion Using Directives

namespace SoftMaxPro.LMBPlugIn.PellalinSystems
{
    internal interface ISingleWellImagingController : IImagingController
    {
        bool RequestImages(IImageCaptureRequestParams[] imageCaptureParams, IImageCapturedCallback imageCallback);
    }
}
