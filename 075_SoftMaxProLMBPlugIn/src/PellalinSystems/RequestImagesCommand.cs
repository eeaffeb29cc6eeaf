/*
 * Requests a fresh set of images from the image-processing service, described by
 * RequestImageParams. The base command calls ExecuteCommand and uses ImagesToCapture to know how
 * many captured images to expect through the callback.
 */
using GALRARIX.ImagingDeviceInterface;
using GALRARIX.ImagingSystemInterface;

namespace SoftMaxPro.LMBPlugIn.PellalinSystems
{
    /// <summary>
    /// Command to allow requesting captured images from the imaging system.
    /// </summary>
    class RequestImagesCommand : RequestImagesCommandBase
    {
        protected RequestImageParams _imageParams;
        internal static IDeviceCommand GetDeviceCommand(IImageProcessing imageProcessing, IImageCapturedCallback imageCaptureCallback, RequestImageParams imageParams)
        {
            // Validating the whole chain here lets ImagesToCapture read the list count without
            // null checks.
            if (imageProcessing == null || imageParams == null || imageParams.AcquisitionInfo == null || imageParams.AcquisitionInfo.ImageDescriptionList == null)
                AcquisitionErrorStatics.ThrowExceptionInvalidArgument();
            return new RequestImagesCommand(imageProcessing, imageCaptureCallback, imageParams);
        }

        private RequestImagesCommand(IImageProcessing imageProcessing, IImageCapturedCallback imageCaptureCallback, RequestImageParams imageParams)
            : base(imageProcessing, imageCaptureCallback)
        {
            _imageParams = imageParams;
        }

        /// <summary>
        /// Returns true only when the service reports Done for the request.
        /// </summary>
        protected override bool ExecuteCommand()
        {
            return _imageProcessing.RequestImages(_imageParams) == ImagingCommandState.Done;
        }

        /// <summary>
        /// One image is expected per description; a list of 4 descriptions means 4 images.
        /// </summary>
        protected override int ImagesToCapture
        {
            get
            {
                return _imageParams.AcquisitionInfo.ImageDescriptionList.Count;
            }
        }
    }
}
