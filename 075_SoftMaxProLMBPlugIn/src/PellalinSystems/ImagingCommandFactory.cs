/*
 * Maps each imaging request to a device command by handing its arguments to the static
 * GetDeviceCommand of a matching command class: live image requests, experiment runs, re-analysis
 * of a dataset, and fetching a stored dataset's images. The factory holds no state, so every call
 * builds a new command.
 */
using GALRARIX.ImagingDeviceInterface;
using GALRARIX.ImagingSystemInterface;
using SoftMaxPro.ParadigmPlugIn;

namespace SoftMaxPro.LMBPlugIn.PellalinSystems
{
    internal class ImagingCommandFactory : IImagingCommandFactory
    {
       /// <summary>
       /// RequestImagesCommand checks imageProcessing, imageParams, AcquisitionInfo and
       /// ImageDescriptionList before building, so incomplete parameters are rejected here.
       /// </summary>
       public IDeviceCommand GetRequestImageCommand(IImageProcessing imageProcessing, IImageCapturedCallback imageCaptureCallback, RequestImageParams imageParams)
        {
            return RequestImagesCommand.GetDeviceCommand(imageProcessing, imageCaptureCallback, imageParams);
        }
    
        public IDeviceCommand GetRunExperimentDeviceCommand(IImageProcessing imageProcessing, IDataReady dataReady, 
            IExperimentParams experimentParms)
        {
            return RunExperimentDeviceCommand.GetDeviceCommand(imageProcessing, dataReady, experimentParms);
        }

        public IDeviceCommand GetReRunExperimentDeviceCommand(IImageProcessing imageProcessing, IDataReady dataReady, ProcessDatasetParams datasetParams)
        {
            return RunReanalizeCommand.GetDeviceCommand(imageProcessing, dataReady, datasetParams);
        }
    
        /// <summary>
        /// Only imageProcessing is checked here; a null dataset or image list gives a command that
        /// expects zero images.
        /// </summary>
        public IDeviceCommand GetDatasetImages(IImageProcessing imageProcessing, IImageCapturedCallback imageCaptureCallback, ProcessDatasetParams processDatasetParams)
        {
            return RequestAcquiredImagesCommand.GetDeviceCommand(imageProcessing, imageCaptureCallback, processDatasetParams);
        }
    }
}
