/*
 * Drives a single-well imaging read on top of ZStageImagingController. RequestImages converts the
 * capture requests and sends the image capture request, then the Z-stage read request, then asks
 * the method controller to read the well, stopping at the first step that fails. Method controller
 * errors are recorded through SetLastError. Its events are attached and detached under a private
 * lock together with the base class events, and disconnecting ends the partial read before the
 * base disconnect.
 */
using System;
using System.Globalization;
using System.Reflection;
using System.Windows.Threading;
using GALRARIX.CommonComponents.ErrorHandling;
using GALRARIX.CommonComponents.Logging;
using GALRARIX.CommonComponents.PlateUtility;
using GALRARIX.ImagingDeviceInterface;

namespace SoftMaxPro.LMBPlugIn.PellalinSystems
{
    using Apex.Extensibility.Interfaces;
    using SoftMaxPro.LMBPlugIn.PellalinSystems.ProgramData;
    using SoftMaxPro.LMBPlugIn.Settings.WellSites;
    using SoftMaxPro.ParadigmPlugIn.Utilities;
    using SMMPW = SoftMaxPro.LMBPlugIn.PellalinSystems.ProgramData.SmmCalibrationFactory;
    using ISiteMap = SoftMaxPro.LMBPlugIn.Settings.WellSites.ISiteMap;
	using WellSites = SoftMaxPro.LMBPlugIn.Settings.WellSites;
    using SiteMap = SoftMaxPro.LMBPlugIn.Settings.WellSites.SiteMap;

    internal class SingleWellImagingController:
        ZStageImagingController,
        ISingleWellImagingController
    {

        /// <summary>
        /// A factory that hides the private constructor; it throws InvalidOperationException when
        /// readProcessor is null.
        /// </summary>
        public static ISingleWellImagingController GetImagingController(IMiniMaxSettings paradigmSettings,
                                                                        IMethodController readProcessor,
                                                                        IImagingDevice imagingDevice,
                                                                        IZStageSystem stageSystem)
        {
            return new SingleWellImagingController(paradigmSettings, readProcessor, imagingDevice, stageSystem);
        }

        #region Constructors
        private SingleWellImagingController(IMiniMaxSettings miniMaxSettings,
                                            IMethodController methodController,
                                            IImagingDevice imagingDevice,
                                            IZStageSystem zStageSystem)
            : base(imagingDevice,
                    zStageSystem)
        {
            // The base constructor has already run with the device and stage by the time the null
            // check below rejects a missing method controller.
            _miniMaxSettings = miniMaxSettings;
            _methodController = methodController;

            if (_methodController == null)
            {
                throw new InvalidOperationException();
            }
        }
        #endregion
        #region ZStageImagingController Overrides
        /// <summary>
        /// Unhooks the events.
        /// </summary>
        protected override void UnhookEvents()
        {
            // The lock keeps detaching from running alongside HookEvents and
            // DisconnectReaderProcessor, which use the same lock object.
            lock (_lockReadProcessing)
            {
                if (_methodController != null)
                {
                    _methodController.DataReceived -= MethodControllerOnDataReceived;
                    _methodController.Error -= MethodControllerOnError;
                }
                base.UnhookEvents();
            }
        }
        /// <summary>
        /// Disconnects the subsystem.
        /// </summary>
        protected override void DisconnectSubsystem()
        {
            try
            {
                // A failure of EndRead is only logged, so the base disconnect below still runs.
                DisconnectReaderProcessor();
            }
            catch (Exception ex)
            {
                LoggerHelper.Error(string.Format(CultureInfo.CurrentCulture, LogMessageResources.ClassObjectException, MethodBase.GetCurrentMethod().DeclaringType, MethodBase.GetCurrentMethod().Name, ex),true);
            }
            base.DisconnectSubsystem();
        }
        
        private void MethodControllerOnError(object sender, RunMethodErrorEventArgs arg)
        {
            // Method controller errors are recorded without throwing, with the event args passed
            // along as error arguments.
            SetLastError(AcquisitionErrors.LMBMethodControllerError, new object[] { arg }, false);
        }
        private bool InvokeIxWellReadRequest(RowColumnBase rowColumn, SoftMaxPro.LMBPlugIn.Settings.WellSites.Sites wellSites)
        {
            try
            {
				// Imaging parameters are set up only when the loaded method is an IDetectMethod;
				// otherwise the well read goes ahead without that setup.
				if (_methodController.Method != null && _methodController.Method is IDetectMethod)
				{
					ISiteMap siteMap = Settings.WellSites.SiteMap.CreateSiteMap(wellSites);
					var paradigmSettings = _miniMaxSettings.WavelengthSettings as Settings.ParadigmImagingWavelengthSettings;
					// Transmitted light counts as selected only when the wavelength settings are
					// ParadigmImagingWavelengthSettings with that flag set.
					var isTransmittedLightSelected = (paradigmSettings != null && paradigmSettings.IsTransmittedLightSelected);
					ImagingRead.SetupImagingParameters(_methodController.Method as IDetectMethod, siteMap, isTransmittedLightSelected);
				}

				// Row and column are zero-based here and one-based for ReadWell, so RowIndex 0 and
				// ColumnIndex 2 read row 1, column 3. The labware is placed using the calibrated
				// A1 X and Y offsets.
				_methodController.GetPartialProcessingController().ReadWell(
					LabwareUtil.CreateLabware((SoftMaxPro.ParadigmPlugIn.Settings.ParadigmPlateDescriptorSettings)_miniMaxSettings.Plate, new Tuple<double, double>(SMMPW.Instance.GetMiniMaxCal().A1XOffsetUM, SMMPW.Instance.GetMiniMaxCal().A1YOffsetUM), true),
					rowColumn.RowIndex + 1,
					rowColumn.ColumnIndex + 1);
			}
            catch (Exception ex)
            {
                // Any failure in the setup or the read is recorded and reported as false rather
                // than thrown.
                SetLastError(AcquisitionErrors.LMBMethodControllerError, new object[]{ex}, false);
                return false;
            }
            return true;
        }
        /// <summary>
        /// Hooks the events.
        /// </summary>
        protected override void HookEvents()
        {
            // Unhooking first removes earlier subscriptions, so repeated requests don't attach the
            // handlers twice.
            UnhookEvents();
            base.HookEvents();
            lock (_lockReadProcessing)
            {
                if (_methodController != null)
                {
					_methodController.DataReceived += MethodControllerOnDataReceived;
                    _methodController.Error += MethodControllerOnError;
                }
            }
        }
        private void MethodControllerOnDataReceived(object sender, RunMethodEventArgs args)
        {
        }
        /// <summary>
        /// Requests the images.
        /// </summary>
        /// <param name="imageCaptureParams">The image capture data.</param>
        /// <param name="imageCallback">The image call back handler.</param>
        /// <returns></returns>
        public bool RequestImages(IImageCaptureRequestParams[] imageCaptureParams, IImageCapturedCallback imageCallback)
        {
            // An empty array is rejected before the try block, so this exception reaches the
            // caller instead of becoming a recorded error.
            if (imageCaptureParams.Length < 1)
            {
                throw new ArgumentOutOfRangeException(LogMessageResources.ImageCaptureParams);
            }
            HookEvents();
            try
            {
                // Each step returns false on failure, and the later steps are then skipped. An
                // exception from any step is recorded as PellalinPlateReadFailed and also gives
                // false.
                RequestImageParams imageParams = LMBSettingToParamsConverter.ToRequestImageParams(imageCaptureParams);
                if (!InvokeCaptureImagesRequest(imageCallback, imageParams))
                {
                    return false;
                }
                ZPlateReadSettingsSingleWell zPlateReadSettings = new ZPlateReadSettingsSingleWell(
                    new ZReadParameters(_miniMaxSettings, imageCaptureParams));
                if (!InvokeZStageReadRequest(zPlateReadSettings))
                {
                    return false;
                }
				// The site layout and the well come from the first request only, so the caller
				// must pass requests that all share them.
				WellSites.Sites sites = imageCaptureParams[0].WellSites;
                RowColumnBase rowColumn = imageCaptureParams[0].Well.GetWell();
                return InvokeIxWellReadRequest(rowColumn, sites);
            }
            catch (Exception ex)
            {
                SetLastError(AcquisitionErrors.PellalinPlateReadFailed, ex, false);
                return false;
            }
        }
        #endregion
        #region Private variables
        private readonly IMethodController _methodController;
        private readonly IMiniMaxSettings _miniMaxSettings;
        private readonly object _lockReadProcessing = new object();
        #endregion
        #region Private Static
        #endregion
        #region Private Methods
        /// <summary>
        /// Disconnects the reader processor.
        /// </summary>
        private void DisconnectReaderProcessor()
        {
            lock (_lockReadProcessing)
            {
                if (_methodController != null)
                {
                    // Ends the partial read that the method controller started in
                    // InvokeIxWellReadRequest.
                    _methodController.GetPartialProcessingController().EndRead();
                }
            }
        }
        #endregion
        #region Public Methods
        #endregion
        #region ErrorHandlingImplDisposable Members
        #endregion
        #region IErrorHandlingBase Interface Members
        #endregion
        #region IErrorHandling Members

        /// <summary>
        /// The explicit interface implementation forwards to the inherited SetLastError.
        /// </summary>
        int IErrorHandling.SetLastError(IComponentError eError)
        {
            return SetLastError(eError);
        }
        #endregion
    }
}
