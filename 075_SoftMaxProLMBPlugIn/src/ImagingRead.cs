/*
 * Runs an imaging read alongside the LMB plate read inherited from LMBRead, and reports a single
 * final status once both sides have finished. StartMethod builds and wires a new imaging
 * controller, then hands the start of imaging and of the base method to a background call through
 * DoStartRead. Completion from either side goes through SynchronizeStatusCompleted, which waits on
 * two ManualResetEventSlim flags: imaging without a limit, and the LMB read with a timeout worked
 * out from wells, sites and exposure. Failure, stop and error paths set both flags so that no
 * waiter stays blocked. UnhookImagingController tears the controller down under a lock, and status
 * changes are raised asynchronously through UpdateStatus.
 */
using System;
using System.Globalization;
using System.Linq;
using System.Reflection;
using System.Threading;
using Apex.Extensibility.Device;
using Apex.Extensibility.Interfaces;
using GALRARIX.CommonComponents.ErrorHandling;
using GALRARIX.CommonComponents.Logging;
using SoftMaxPro.LMBPlugIn.PellalinSystems;
using SoftMaxPro.LMBPlugIn.Properties;
using SoftMaxPro.LMBPlugIn.Settings;
using SoftMaxPro.LMBPlugIn.Settings.WellSites;
using SoftMaxPro.ParadigmPlugIn;
using SoftMaxPro.ParadigmPlugIn.Settings;
using SoftMaxPro.ReaderInterface;
using SoftMaxPro.Readers.SettingsModel;
using SoftMaxPro.Utilities;

namespace SoftMaxPro.LMBPlugIn
{
    internal class ImagingRead : LMBRead
    {
        #region Members
        /// <summary>
        /// A new controller is created for each read in StartMethod, and UnhookImagingController
        /// releases it and leaves the field null; the stop and error paths check for null before
        /// using it.
        /// </summary>
        protected IExperimentRunImagingController mImagingController;
        protected readonly ISoftwareLog _logger;
        /// <summary>
        /// Cleared at each start and set by the first SetLastError. While it is set, further errors
        /// are only logged, or are answered with the stored error, instead of being reported again.
        /// </summary>
        protected bool _isInErrorState = false;
        private readonly IMiniMaxSettings _miniMaxSettings;
        /// <summary>
        /// Set when the imaging controller reports done. SynchronizeStatusCompleted waits on it
        /// with no timeout, so the failure and stop paths set it through FireEvents to release that
        /// wait.
        /// </summary>
        private ManualResetEventSlim _imagingCompleted;
        /// <summary>
        /// Set when the LMB read completes. SynchronizeStatusCompleted waits on it with a timeout
        /// it computes.
        /// </summary>
        private ManualResetEventSlim _lmbReadCompleted;
        #endregion



        #region Properties
        protected IMiniMaxSettings MiniMaxSettings
        {
            get { return _miniMaxSettings; }

        }

        #endregion

        #region Constructor
        /// <summary>
        /// Callers use this factory because the constructor is protected; it rejects a null reader,
        /// null settings or a null callback before anything is constructed.
        /// </summary>
        internal static IParadigmRead GenerateImagingRead(IParadigmReader paradigmReader, IMiniMaxSettings paradigmSettings, IDataReady callBackDataReady)
        {
            if (paradigmReader == null || paradigmSettings == null || callBackDataReady == null)
            {
                throw new ArgumentNullException(Resources.ExceptionArgumentNull);
            }
            return new ImagingRead(paradigmReader, paradigmSettings, callBackDataReady);
        }

        /// <summary>
        /// Serializes mImagingController_Error and SetLastError so that only the first error
        /// switches the read into the error state.
        /// </summary>
        private readonly object _errorLock = new object();
       
     
        /// <summary>
        /// Guards the creation, stopping and release of mImagingController. Monitor locks are
        /// reentrant, so UnhookImagingController can take this lock again while StartMethod or
        /// StopRead already holds it.
        /// </summary>
        protected object _lockImageController = new object();

        protected ImagingRead(IParadigmReader paradigmReader, IMiniMaxSettings miniMaxSettings, IDataReady callBackDataReady)
            : base(paradigmReader, miniMaxSettings, callBackDataReady)
        {
            _logger = LoggerFactory.Logger;
            _imagingCompleted = new ManualResetEventSlim();
            _lmbReadCompleted = new ManualResetEventSlim();
            _isInErrorState = false;
            // Status changes go through this event so that UpdateStatus can invoke it
            // asynchronously.
            _reportStatusEvent += DoReportStatus;
            _miniMaxSettings = miniMaxSettings;
        }
        #endregion

        #region Implementation of IParadigmRead
        public override void SetupProtocol(IDetectMethod method, ILabware labw, ILayout layout)
        {
            if (mReader == null)
            {
                return;
            }
            base.SetupProtocol(method, labw, layout);

            SetupImagingProtocol(method);
        }

        /// <summary>
        /// Imaging parameters are applied only when well area settings exist. Transmitted light
        /// counts as selected only when the wavelength settings are the imaging kind and have it
        /// switched on.
        /// </summary>
        private void SetupImagingProtocol(IDetectMethod method)
        {
            if (_miniMaxSettings.ImagingWellAreaSettings != null)
            {
                var activeSites = SiteMap.CreateSiteMap(_miniMaxSettings.ImagingWellAreaSettings.Sites);
                var imagingSettings = _miniMaxSettings.WavelengthSettings as ParadigmImagingWavelengthSettings;
                var isTransmitted = imagingSettings != null && imagingSettings.IsTransmittedLightSelected;
                SetupImagingParameters(method, activeSites, isTransmitted);
            }
        }

        /// <summary>
        /// Sets the detection area to the site map's columns by rows; for example, a map with 3
        /// columns and 2 rows gives X = 3 and Y = 2. Only methods that also implement
        /// IImagingParameters receive the light source flag and the fixed site sizes.
        /// </summary>
        public static void SetupImagingParameters(IDetectMethod method, ISiteMap siteMap, bool transmittedLight)
        {
            method.DetectionArea.X.Value = siteMap.GetColumnCount();
            method.DetectionArea.Y.Value = siteMap.GetRowCount();
            var imgMethod = method as IImagingParameters;
            if (imgMethod != null)
            {
                imgMethod.UseExternalLightSource = transmittedLight;
                imgMethod.SiteSizeX = 2.43;
                imgMethod.SiteSizeY = 1.8075;
            }
        }

        /// <summary>
        /// Passes when no imaging wavelength settings ask for transmitted light, when the
        /// transmitted light cartridge is installed, or when the run is simulated and transmitted
        /// light is enabled for simulation. Only a transmitted light request with none of these
        /// fails.
        /// </summary>
        private bool ValidateTransmittedLightSettings()
        {
            var imaginSettings = _miniMaxSettings.WavelengthSettings as ParadigmImagingWavelengthSettings;

            return imaginSettings == null || !imaginSettings.IsTransmittedLightSelected
                                          || mReader.IsTransmittedLightCartridgeInstalled()
                                          || (_miniMaxSettings.IsSimulated
                                              && LMBPlugInSettings.Default.TransmittedLightPresentInSimulation);
        }

        public override string ReadInfo()
        {
            if (_miniMaxSettings == null || _miniMaxSettings.PlateInfo == null)
            {
                return null;
            }
            string info = string.Empty;
            return string.IsNullOrEmpty(info) ? null : info;
        }

        #endregion

        #region Implementation of IController

        private delegate void StartDataRead(IReadArgsBase readArgs, IDataReady dataReady, IDetectMethod readMethod,
                                            ILayout layout, ILabware readLabware);

        private event StartDataRead _startReadEvent;

        /// <summary>
        /// Runs on a background thread, started from StartMethod. Imaging is started first, and the
        /// base LMB method starts only if that succeeds. Any refusal or exception releases the
        /// controller, sets both completion flags so that waiters return, and reports Failed.
        /// </summary>
        private void DoStartRead(IReadArgsBase readArgs, IDataReady dataReady, IDetectMethod readMethod,
                                 ILayout layout, ILabware readLabware)
        {
            try
            {
                if (mImagingController.StartRead(readArgs, dataReady))
                {
                    if (!base.StartMethod(readMethod, layout, readLabware, readArgs))
                    {
                        UnhookImagingController();
                        FireEvents();
                        UpdateStatus(ReadStatus.Failed, string.Empty);
                    }
                }
                else
                {
                    UnhookImagingController();
                    FireEvents();
                    UpdateStatus(ReadStatus.Failed, string.Empty);
                }
            }
            catch (Exception err)
            {
                UnhookImagingController();
                FireEvents();
                UpdateStatus(ReadStatus.Failed, err.Message);
            }
        }

        /// <summary>
        /// Returns true as soon as the start has been handed to DoStartRead, before the device is
        /// actually running, so later failures arrive only as status changes. Returns false when
        /// transmitted light is requested but unavailable, or when building the controller throws.
        /// </summary>
        protected override bool StartMethod(IDetectMethod readMethod, ILayout layout,
                                            ILabware readLabware, IReadArgsBase readArgs)
        {
            try
            {
                lock (_lockImageController)
                {
                    _isInErrorState = false;
                    _logger.Info(@"Starting imaging read.");
                    // Clears both completion flags and drops any controller left over from an
                    // earlier read before a new one is made.
                    ResetEvents();
                    UnhookImagingController();
                    if (!ValidateTransmittedLightSettings())
                    {
                        FireEvents();
                        UpdateStatus(ReadStatus.Failed, Resources.ErrorWrongSettingsTrasmittedLightNotInstalled);
                        return false;
                    }

                    // The z-stage is simulated when the whole reader is simulated, or when plug-in
                    // settings ask for only the z-stage to be simulated.
                    mImagingController = ImagingReadController.GetImagingController(_miniMaxSettings, ImagingDeviceImp.GetImagingDevice(_miniMaxSettings.IsSimulated, null, null, false), ZStageSystemFactory.GetPellalinSystem(_miniMaxSettings.IsSimulated || LMBPlugInSettings.Default.IsZStageSimulated));
                    // The handlers are attached before the read is started;
                    // UnhookImagingController detaches them again.
                    mImagingController.OnDone += OnDoneImageContoroller;
                    mImagingController.OnError += mImagingController_Error;
                    if (readArgs != null && readArgs.PlateInfo != null)
                    {
                        _miniMaxSettings.PlateInfo = readArgs.PlateInfo; //while importing protocol, plate info is not set in settings.
                    }
                    // The start is invoked asynchronously, so this method returns while
                    // DoStartRead starts imaging and then the base method.
                    _startReadEvent = DoStartRead;
                    _startReadEvent.BeginInvoke(readArgs,
                                                mDataReady,
                                                readMethod, layout, readLabware, null, null);
                    return true;
                }
            }
            catch (DeviceException exDev)
            {
                UnhookImagingController();
                FireEvents();
                // A device message containing the timeout marker is reported as the fixed I/O
                // error text; any other device message is formatted by the reader.
                UpdateStatus(ReadStatus.Failed,
                             exDev.Message.Contains(StringConstants.Const_TimeOut)
                                 ? StringConstants.Const_FT_IO_ERROR
                                 : mReader.FormatErrorText(exDev));
                return false;
            }
            catch (Exception ex)
            {
                UnhookImagingController();
                FireEvents();
                UpdateStatus(ReadStatus.Failed, ex.Message);
                return false;
            }
        }

        /// <summary>
        /// Sets both flags first so that a SynchronizeStatusCompleted waiting on another thread can
        /// return. It then stops imaging, releases the controller and stops the base read, all
        /// while holding the controller lock.
        /// </summary>
        public override void StopRead()
        {

            lock (_lockImageController)
            {
                _logger.Info(MethodBase.GetCurrentMethod().Name);
                _imagingCompleted.Set();
                _lmbReadCompleted.Set();
                if (mImagingController != null)
                {
                    mImagingController.StopRead();
                }
                FireEvents();
                UnhookImagingController();
                base.StopRead();
            }
        }

        #endregion

        #region ErrorHandling

        /// <summary>
        /// Acts only on the first imaging error: it releases waiters, stops the base read and
        /// records the error. Later errors are logged at debug level and dropped until the next
        /// start clears the error state.
        /// </summary>
        protected virtual void mImagingController_Error(object sender, IComponentError error)
        {
            lock (_errorLock)
            {
                string funcname = MethodBase.GetCurrentMethod().Name;
                _logger.Info(MethodBase.GetCurrentMethod().Name);
                if (_isInErrorState)
                {
                    LoggerHelper.Debug(string.Format(CultureInfo.CurrentCulture,StringConstants.Const_LoggingComponentInErrorState, funcname), false);
                    return;
                }
                FireEvents();
                base.StopRead();
                SetLastError(error);
            }
        }

        /// <summary>
        /// If the read has already failed, returns the stored error. Otherwise it marks the error
        /// state and releases the controller inside the lock. After leaving the lock, it reports
        /// Failed with the first and last error descriptions and stores the error in the base
        /// class.
        /// </summary>
        public override int SetLastError(IComponentError err)
        {
            lock (_errorLock)
            {
                if (_isInErrorState)
                {
                    return GetLastError();
                }
                _isInErrorState = true;
                UnhookImagingController();
            }
            UpdateStatus(ReadStatus.Failed, ErrorFormatting.GetFirstAndLastErrorDescription(err));
            return base.SetLastError(err);
        }

        #endregion

        #region Implementation of Errorhandling

        private delegate void ReportStatusDelegate(ReadStatus readStatus, string message);

        private event ReportStatusDelegate _reportStatusEvent;

        /// <summary>
        /// The caller does not wait for the status handlers to run. Each update is a separate
        /// asynchronous call, so this code does not fix the order in which two updates are
        /// delivered.
        /// </summary>
        private void UpdateStatus(ReadStatus readStatus, string message)
        {
            _reportStatusEvent.BeginInvoke(readStatus, message, null, null);
        }

        private void DoReportStatus(ReadStatus readStatus, string message)
        {
            OnReadStatusChanged(readStatus, message);
        }

        #endregion

        #region Events
        /// <summary>
        /// LMB side of completion. Marks the LMB read as done, then blocks until imaging is also
        /// done before it completes the status and calls the base completion.
        /// </summary>
        protected override void HandleParadigmReadComplete()
        {
            _lmbReadCompleted.Set();
            SynchronizeStatusCompleted();
            base.OnReadCompleted();
        }

        /// <summary>
        /// Imaging side of completion. Marks imaging as done and releases the controller, then
        /// waits for the LMB read.
        /// </summary>
        protected virtual void OnDoneImageContoroller()
        {
            _imagingCompleted.Set();
            UnhookImagingController();
            SynchronizeStatusCompleted();
        }

       
        

        protected void ResetEvents()
        {
            _lmbReadCompleted.Reset();
            _imagingCompleted.Reset();
        }

        /// <summary>
        /// Sets both flags. The failure, stop and error paths call this so that
        /// SynchronizeStatusCompleted does not stay blocked.
        /// </summary>
        protected void FireEvents()
        {
            _lmbReadCompleted.Set();
            _imagingCompleted.Set();
        }

        /// <summary>
        /// Waits for imaging with no limit, then waits for the LMB read up to a worst-case time.
        /// Exposure is summed over all wavelength pairs, so two channels at 100 ms and 250 ms give
        /// 350 ms, and that sum goes to TimeoutCalculator with the well count and site count. A
        /// timeout is recorded as a read timeout error; otherwise the controller is released and
        /// Completed is reported.
        /// </summary>
        private void SynchronizeStatusCompleted()
        {
            var isError = false;
            _imagingCompleted.Wait();
            var exposureMs = _miniMaxSettings.ImageSetupSettings.ChannelAcquisitionSettings.GetWavelengthPairs().Sum(
                    e =>
                    _miniMaxSettings.ImageSetupSettings.ChannelAcquisitionSettings.Find
                        (e).ChannelAcquisitionInfo.ExposureMs);
            var timeoutLmb =
                TimeoutCalculator.GetWorstCaseTotalAcquisitionTimeMs(_miniMaxSettings.GetWellsToRead().Count,
                                                                     (int)_miniMaxSettings.ImagingWellAreaSettings.Sites,
                                                                     exposureMs);

            if (!_lmbReadCompleted.Wait(timeoutLmb))
            {
                LoggerHelper.Error(string.Format(CultureInfo.CurrentCulture, StringConstants.Const_LoggingWaitForLMBTimeOut, timeoutLmb), true);
                isError = true;
            }

            if (isError)
            {
                SetLastError(AcquisitionErrorStatics.ReadTimeOutError);
                return;
            }
            UnhookImagingController();
            UpdateStatus(ReadStatus.Completed, string.Empty);
        }

        public override void OnReadCompleted()
        {
            base.OnReadCompleted();
            UnhookImagingController();
        }

        /// <summary>
        /// Releases the waiters and stops imaging before recording the LMB method controller error,
        /// so imaging does not carry on after the LMB method has failed.
        /// </summary>
        protected override void OnReadMethodControllerError()
        {
            FireEvents();
            if (mImagingController != null)
            {
                mImagingController.StopRead();
            }
            SetLastError(new ComponentError(AcquisitionErrors.LMBMethodControllerError, null));
        }

        #endregion

        /// <summary>
        /// Disconnects the controller, detaches both handlers, disposes it and clears the field.
        /// Once the field is null a further call does nothing, so the many failure paths can call
        /// this repeatedly.
        /// </summary>
        protected void UnhookImagingController()
        {
            lock (_lockImageController)
            {
                if (mImagingController != null)
                {
                    mImagingController.Disconnect();
                    mImagingController.OnDone -= OnDoneImageContoroller;
                    mImagingController.OnError -= mImagingController_Error;
                    mImagingController.Dispose();
                    mImagingController = null;
                }
            }
        }

        /// <summary>
        /// Expects one event per well to read, and 0 when there is no wells list.
        /// </summary>
        public override int GetNumberOfExpectedEvents()
        {
            if (_miniMaxSettings.GetWellsToRead() == null)
            {
                return 0;
            }
            return _miniMaxSettings.GetWellsToRead().Count;
        }

        #region dispose

        /// <summary>
        /// Releases the controller before disposing the flags, and nulls the flags so that a
        /// repeated call skips them.
        /// </summary>
        protected override void DisposeMembers()
        {
            UnhookImagingController();
            if (_imagingCompleted != null)
            {
                _imagingCompleted.Dispose();
            }
            _imagingCompleted = null;
            if (_lmbReadCompleted != null)
            {
                _lmbReadCompleted.Dispose();
            }
            _lmbReadCompleted = null;
        }

        #endregion
    }
}
