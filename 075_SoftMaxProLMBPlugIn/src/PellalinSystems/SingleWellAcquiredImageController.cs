/*
 * Requests already acquired images of a single well from the imaging device. Two small converters
 * turn image capture requests into dataset parameters. One uses the plain conversion with the
 * experiment info, and the other passes a chosen site to the central-site conversion. Each factory
 * method builds the controller and attaches the matching converter. RequestImages converts the
 * request and passes the result to the controller's GetAcquiredImages, turning exceptions into a
 * recorded ImageAcquisitionError and false.
 */
using System;
using System.Diagnostics.CodeAnalysis;
using GALRARIX.CommonComponents.ErrorHandling;
using SoftMaxPro.LMBPlugIn.Settings;
using SoftMaxPro.LMBPlugIn.Settings.WellSites;
using SoftMaxPro.ParadigmPlugIn;

namespace SoftMaxPro.LMBPlugIn.PellalinSystems
{
    /// <summary>
    /// Strategy for turning capture requests into dataset parameters, so the controller does not
    /// depend on how a site is chosen.
    /// </summary>
    internal interface IDatasetParamsConverter
    {
        GALRARIX.ImagingDeviceInterface.ProcessDatasetParams Convert(IImageCaptureRequestParams[] imageCaptureParams);
    }

    /// <summary>
    /// Plain conversion that uses only the experiment info captured at creation.
    /// </summary>
    internal class SingleWellDatasetParamsConverter : IDatasetParamsConverter
    {
        private IExperimentInfo _experimentInfo;

        /// <summary>
        /// The private constructor plus this factory make sure the experiment info is set before
        /// the converter is used.
        /// </summary>
        internal static IDatasetParamsConverter Generate(IExperimentInfo experimentInfo)
        {
            return new SingleWellDatasetParamsConverter { _experimentInfo = experimentInfo };
        }

        private SingleWellDatasetParamsConverter()
        {
        }
        public GALRARIX.ImagingDeviceInterface.ProcessDatasetParams Convert(IImageCaptureRequestParams[] imageCaptureParams)
        {
            return LMBSettingToParamsConverter.ToProcessDatasetParams(imageCaptureParams, _experimentInfo);
        }
    }

    /// <summary>
    /// Same as above, but goes through the central-site conversion with the site chosen at
    /// creation.
    /// </summary>
    internal class CenteredSiteSingleWellDataserParamsConverter : IDatasetParamsConverter
    {
        private IExperimentInfo _experimentInfo;
        private Sites _site;

        internal static IDatasetParamsConverter Generate(IExperimentInfo experimentInfo, Sites site)
        {
            return new CenteredSiteSingleWellDataserParamsConverter { _experimentInfo = experimentInfo, _site = site };
        }

        public GALRARIX.ImagingDeviceInterface.ProcessDatasetParams Convert(IImageCaptureRequestParams[] imageCaptureParams)
        {
            return LMBSettingToParamsConverter.ToCentralSiteProcessDatasetParams(imageCaptureParams, _experimentInfo, _site);
        }

        private CenteredSiteSingleWellDataserParamsConverter()
        {
        }
    }

    internal class SingleWellAcquiredImageController : ImagingDeviceController, ISingleWellImagingController
    {
        /// <summary>
        /// Both factory methods set the converter in an object initializer straight after
        /// construction; RequestImages depends on it being there.
        /// </summary>
        internal static ISingleWellImagingController GetSingleWellImagingController(
            IImagingDevice imagingDevice,
            IExperimentInfo experimentInfo)
        {
            return new SingleWellAcquiredImageController(imagingDevice, experimentInfo)
            {
                _datasetParamsConverter = SingleWellDatasetParamsConverter.Generate(experimentInfo)
            };
        }

        /// <summary>
        /// Variant whose converter passes the given site to the central-site conversion.
        /// </summary>
        internal static ISingleWellImagingController GetSingleWellCenteredSiteImagingController(
            IImagingDevice imagingDevice,
            IExperimentInfo experimentInfo,
            Sites site)
        {
            return new SingleWellAcquiredImageController(imagingDevice, experimentInfo)
            {
                _datasetParamsConverter = CenteredSiteSingleWellDataserParamsConverter.Generate(experimentInfo, site)
            };
        }
        
        /// <summary>
        /// Gives derived classes the experiment info passed at construction.
        /// </summary>
        protected IExperimentInfo ExperimentInfo
        {
            get { return _experimentInfo; }
        }

        private SingleWellAcquiredImageController(IImagingDevice imagingDevice, IExperimentInfo experimentInfo)
            : base(imagingDevice)
        {
            _experimentInfo = experimentInfo;
        }

        /// <summary>
        /// This controller adds nothing to hook or disconnect, so these overrides are empty.
        /// </summary>
        protected override void UnhookSubsystemEvents()
        {
        }

        protected override void HookUpSubsystemEvents()
        {
        }

        protected override void DisconnectSubsystem()
        {
        }
        
        [SuppressMessage("Microsoft.Design", "CA1031:DoNotCatchGeneralExceptionTypes")]
        public bool RequestImages(IImageCaptureRequestParams[] imageCaptureParams, IImageCapturedCallback imageCallback)
        {
            try
            {
                var captureParams = _datasetParamsConverter.Convert(imageCaptureParams);
                // Returns the device's answer, so a rejected request gives false; the device's
                // recorded error still reaches the caller through OnError.
                return this.GetAcquiredImages(imageCallback, captureParams);
            }
            catch (Exception e)
            {
                // Puts the exception in an argument array for the error message and reports false.
                SetLastError(AcquisitionErrors.ImageAcquisitionError, new object[] { e }, false);
                return false;
            }
        }

        /// <summary>
        /// Routes the interface call to the inherited SetLastError.
        /// </summary>
        int IErrorHandling.SetLastError(IComponentError eError)
        {
            return SetLastError(eError);
        }

        readonly IExperimentInfo _experimentInfo;
        /// <summary>
        /// Set only by the two factory methods, in their object initializers.
        /// </summary>
        IDatasetParamsConverter _datasetParamsConverter;
    }
}
