/*
 * Gives the simulated imaging path its own IImagingCommandFactory, which
 * ImagingCommandFactoryHelper returns when the simulate setting is on. Each method builds a new
 * command through the same static GetDeviceCommand calls that ImagingCommandFactory uses, so both
 * factories currently yield the same command classes. The class keeps no state.
 */
using GALRARIX.ImagingDeviceInterface;
using GALRARIX.ImagingSystemInterface;
using SoftMaxPro.ParadigmPlugIn;

namespace SoftMaxPro.LMBPlugIn.PellalinSystems
{
    /// <summary>
    /// Factory for commands that create imaging messages sent to the external Pellalin applications (CommServer.exe).
    /// These messages will cause the simulated image system to acquire images.
    /// </summary>
    internal class ImagingCommandFactorySimulated : IImagingCommandFactory
    {
        /// <summary>
        /// RequestImagesCommand rejects a null imageProcessing, null params, null AcquisitionInfo
        /// or a null image list.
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

        public IDeviceCommand GetReRunExperimentDeviceCommand(IImageProcessing imageProcessing, IDataReady dataReady, ProcessDatasetParams processDatasetParams)
        {
            return RunReanalizeCommand.GetDeviceCommand(imageProcessing, dataReady, processDatasetParams);
        }

        /// <summary>
        /// Unlike the request-images path, only imageProcessing is validated; missing dataset
        /// details give a command with zero images to capture.
        /// </summary>
        public IDeviceCommand GetDatasetImages(IImageProcessing imageProcessing, IImageCapturedCallback imageCaptureCallback, ProcessDatasetParams processDatasetParams)
        {
            return RequestAcquiredImagesCommand.GetDeviceCommand(imageProcessing, imageCaptureCallback, processDatasetParams);
        }
    }
}
