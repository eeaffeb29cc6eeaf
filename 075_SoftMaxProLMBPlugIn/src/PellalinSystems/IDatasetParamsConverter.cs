/*
 * Turns an array of image capture requests into a single ProcessDatasetParams for dataset
 * processing.
 */
#region Using Directives

using GALRARIX.ImagingDeviceInterface;

#endregion Using Directives

namespace SoftMaxPro.LMBPlugIn.PellalinSystems
{
    internal interface IDatasetParamsConverter
    {
        ProcessDatasetParams Convert(IImageCaptureRequestParams[] imageCaptureParams);
    }
}
