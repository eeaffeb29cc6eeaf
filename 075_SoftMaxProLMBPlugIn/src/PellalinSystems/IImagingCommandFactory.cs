/*
 * Creates device commands against an image processing service. A single-image request and a
 * dataset image fetch report through an image-captured callback. An experiment run and a rerun on
 * existing dataset parameters report through a data-ready callback. Each method returns an
 * IDeviceCommand that the caller runs and observes through OnDone.
 */
#region Using Directives

using SoftMaxPro.ParadigmPlugIn;
using GALRARIX.ImagingDeviceInterface;
using GALRARIX.ImagingSystemInterface;

#endregion Using Directives

namespace SoftMaxPro.LMBPlugIn.PellalinSystems
{
    internal interface IImagingCommandFactory
    {
        IDeviceCommand GetRequestImageCommand(IImageProcessing imageProcessing,
            IImageCapturedCallback imageCaptureCallback, RequestImageParams imageParams);

        IDeviceCommand GetRunExperimentDeviceCommand(IImageProcessing imageProcessing, IDataReady dataReady,
            IExperimentParams experimentParms);

        IDeviceCommand GetReRunExperimentDeviceCommand(IImageProcessing imageProcessing,
            IDataReady dataReady, ProcessDatasetParams processDatasetParams);

        IDeviceCommand GetDatasetImages(IImageProcessing imageProcessing,
            IImageCapturedCallback imageCaptureCallback, ProcessDatasetParams processDatasetParams);
    }
}
