/*
 * Imaging device with four operations, each returning a bool: run an experiment, rerun analysis on
 * dataset parameters, capture a single image, and fetch acquired images. Results arrive through
 * the data-ready or image-captured callback passed in, and OnDone is raised through VoidCommand.
 */
#region Using Directives

using System;
using GALRARIX.CommonComponents.ErrorHandling;
using SoftMaxPro.ParadigmPlugIn;
using GALRARIX.ImagingDeviceInterface;

#endregion Using Directives

namespace SoftMaxPro.LMBPlugIn.PellalinSystems
{
    internal interface IImagingDevice : IErrorHandling, IDisposable
    {
        event VoidCommand OnDone;

        void Disconnect();

        bool RunExperiment(IDataReady dataReadyCallback, IExperimentParams experimentParams);

        void Stop();

        bool CaptureImage(IImageCapturedCallback imageCapturedCallback, RequestImageParams imagePosition);

        bool RunReanalizeExperiment(IDataReady dataReadyCallback, ProcessDatasetParams experimentParams);

        bool GetAcquiredImages(IImageCapturedCallback imageCapturedCallback, ProcessDatasetParams processDatasetParams);
    }
}
