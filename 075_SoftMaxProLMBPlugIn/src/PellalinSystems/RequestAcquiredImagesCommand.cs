/*
 * Requests the images of an already acquired dataset through the image-processing service. The
 * shared base runs ExecuteCommand and uses ImagesToCapture as the number of images to expect from
 * the capture callback.
 */
using GALRARIX.ImagingDeviceInterface;
using GALRARIX.ImagingSystemInterface;

namespace SoftMaxPro.LMBPlugIn.PellalinSystems
{
    /// <summary>
    /// Command to allow requesting captured images from the imaging system.
    /// </summary>
    class RequestAcquiredImagesCommand : RequestImagesCommandBase
    {
        private readonly ProcessDatasetParams _datasetParams;
        internal static IDeviceCommand GetDeviceCommand(IImageProcessing imageProcessing, IImageCapturedCallback imageCaptureCallback, ProcessDatasetParams datasetParams)
        {
            // Only the processing service is required; the dataset parameters may be null.
            if (imageProcessing == null)
                AcquisitionErrorStatics.ThrowExceptionInvalidArgument();
            return new RequestAcquiredImagesCommand(imageProcessing, imageCaptureCallback, datasetParams);
        }

        private RequestAcquiredImagesCommand(IImageProcessing imageProcessing, IImageCapturedCallback imageCaptureCallback, ProcessDatasetParams datasetParams)
            : base(imageProcessing, imageCaptureCallback)
        {
            _datasetParams = datasetParams;
        }

        /// <summary>
        /// Success means the service answered Done; any other command state counts as failure.
        /// </summary>
        protected override bool ExecuteCommand()
        {
            return _imageProcessing.RequestDatasetImages(_datasetParams) == ImagingCommandState.Done;
        }

        /// <summary>
        /// Each null link in the chain gives zero; a dataset whose list holds 3 descriptions gives
        /// 3.
        /// </summary>
        protected override int ImagesToCapture
        {
            get {
                if (_datasetParams == null || _datasetParams.AcquisitionInfo == null || _datasetParams.AcquisitionInfo.ImageDescriptionList == null)
                    return 0;
                return _datasetParams.AcquisitionInfo.ImageDescriptionList.Count; 
            }
        }

    }
}
