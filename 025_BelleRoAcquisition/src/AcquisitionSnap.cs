/*
 * Takes a single camera image, a snap, outside a running acquisition, either blocking in Snap or
 * on a background job in AsynchronousSnap. Both paths first check that snapping is available,
 * apply the active channel setting and set single-snap mode. They then call
 * InternalSnapWithoutCheckingStatus, which builds metadata, queues the exposure through
 * ExposeForSnap and queues a transfer-done wait. The callback for that wait stores the data in the
 * shared _acquisitionData field, and the snap reads it only after the device queue goes idle.
 * AcquisitionData is reference counted with Hold and Release, and each holder releases only the
 * reference it took. When saving is requested, the image is saved later through a call queued with
 * AppContext.BeginInvoke.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using System.Linq;

namespace BelleRo.Acquisition
{
    using ErrorHandling;
    using Globals;
    using Hardware;
    using StatusOutput;
    using Utilities;
    using Utilities.BaseTypes;
    using Utilities.Core;
    using Utilities.Image;

    public class AcquisitionSnap
    {
        /// <summary>
        /// Facility name given to the notification helper, which reports errors here by numeric
        /// code (1102 and 1203).
        /// </summary>
        private const string ResourceFacilityName = "AcquisitionSnap";
        private static readonly IStatusLog s_log = StatusOutputManager.GetLoggerByType(typeof(AcquisitionSnap));
        private static readonly NotificationHelper s_notificationHelper = new NotificationHelper(ResourceFacilityName);
        /// <summary>
        /// Used only by AsynchronousSnap; its IsBusy check makes a second asynchronous request a
        /// logged no-op instead of an overlapping snap.
        /// </summary>
        private readonly BackgroundJobRunner _snapJob;

        /// <summary>
        /// Written by the transfer-done callback, cleared before each snap and detached before
        /// being returned, so a later snap never sees stale data.
        /// </summary>
        private AcquisitionData _acquisitionData;

        /// <summary>
        /// Stored per snap because the transfer-done callback gets no such argument and reads this
        /// field to decide whether to save.
        /// </summary>
        private bool _isSaveImageRequiredInSnap;

        public AcquisitionSnap()
        {
            _snapJob = ThreadManager.CreateJobRunner("Snap");
        }

        /// <summary>
        /// Runs when the background snap ends, whether it succeeded or threw; it clears the
        /// single-snap mode set in AsynchronousSnap and reports any exception under code 1102
        /// instead of rethrowing it.
        /// </summary>
        private static void _HandleSnapRunnerJobCompleted(object sender, System.ComponentModel.RunWorkerCompletedEventArgs e)
        {
            var acquisitionStatus = AcquisitionManager.Manager.AcquisitionStatusMonitor;
            acquisitionStatus.SetSingleSnapModeStatus(false);
            if (e.Error != null)
            {
                s_notificationHelper.Error(1102, e.Error.ToString());
            }
        }

        /// <summary>
        /// The parameter value must be a boxed double or the cast throws; callers treat it as
        /// milliseconds.
        /// </summary>
        private static double _GetExposureTimeForSnap()
        {
            var cameraParameterCollection = AcquisitionManager.Manager.GetCameraParameterCollection();
            var exposureTime = cameraParameterCollection["Exposure"];

            return (double)exposureTime.Value;
        }

        private static int _GetBinningForSnap()
        {
            var cameraParameterCollection = AcquisitionManager.Manager.GetCameraParameterCollection();
            var binning = cameraParameterCollection["Binning"];

            // Convert.ToInt32 rounds the stored double to the nearest integer, with halves going
            // to the even value, so 2.0 gives 2 and 2.5 also gives 2.
            return Convert.ToInt32(((double)binning.Value));
        }

        [SuppressMessage("Microsoft.Globalization", "CA1305:SpecifyIFormatProvider", MessageId = "System.Convert.ToInt32(System.Object)", Justification = "We know we cast to int here")]
        private static int _GetCameraBitDepthForSnap()
        {
            var cameraParameterCollection = AcquisitionManager.Manager.GetCameraParameterCollection();
            var bitDepth = cameraParameterCollection["BitDepth"];

            // Convert.ToInt32(object) accepts any convertible boxed value, so the bit depth need
            // not be stored as an int.
            return Convert.ToInt32(bitDepth.Value);
        }

        public static Dictionary<string, object> CreateSnapMetadata()
        {
            return CreateSnapMetadata(AcquisitionManager.Manager.IlluminationSettingCollection.SelectedParameter);
        }

        /// <summary>
        /// Combines camera exposure, binning and bit depth with the given illumination and the
        /// selected magnification into the key-value metadata attached to the exposure.
        /// </summary>
        public static Dictionary<string, object> CreateSnapMetadata(IlluminationSetting illuminationSetting)
        {
            var manager = AcquisitionManager.Manager;
            var magnificationSetting = manager.MagnificationSettingCollection.SelectedParameter;

            double exposureTimeMilliseconds = _GetExposureTimeForSnap();
            int binning = _GetBinningForSnap();
            int bitDepth = _GetCameraBitDepthForSnap();
            var sourceWavelength = illuminationSetting.Wavelength;
            double sourceWavelengthNanometers = sourceWavelength.GetValue();

            // Spatial calibration is scaled by binning because a binned pixel spans that many
            // camera pixels per axis; for example a calibration of 0.1 with binning 2 gives 0.2 in
            // both X and Y.
            var dictionary = new Dictionary<string, object>
                                 {
                                     { "ExposureTimeMilliseconds", exposureTimeMilliseconds },
                                     { "IlluminationSettingName", illuminationSetting.Name.Value },
                                     { "Wavelength", sourceWavelengthNanometers },
                                     { "MagnificationSettingName", magnificationSetting.Name.Value },
                                     { "CameraBinningX", binning },
                                     { "CameraBinningY", binning },
                                     { "CameraBitDepth", bitDepth },
                                     { "MagnificationNA", magnificationSetting.EffectiveNumericalAperture.Value },
                                     { "MagnificationRI", magnificationSetting.EffectiveRefractionIndex.Value },
                                     { "SpatialCalibrationX", ((double)magnificationSetting.CalibrationValue.Value) * binning },
                                     { "SpatialCalibrationY", ((double)magnificationSetting.CalibrationValue.Value) * binning },
                                     { "SpatialCalibrationUnitName", magnificationSetting.CalibrationUnits.Value }
                                 };
            return dictionary;
        }

        /// <summary>
        /// Maps the "position" parameter of each connected stage axis to its metadata key, so the
        /// exposure can record stage positions. Disconnected axes are skipped, so the result can be
        /// empty.
        /// </summary>
        internal static Dictionary<IDeviceParameter, string> GetMetadataDeviceParameters()
        {
            var manager = AcquisitionManager.Manager;
            var dictionary = new Dictionary<IDeviceParameter, string>();

            if (manager.ActiveXPosition.IsConnected)
            {
                _LookupDeviceParameter(dictionary, manager.ActiveXPosition.DeviceName, "StagePositionX");
            }

            if (AcquisitionManager.Manager.ActiveYPosition.IsConnected)
            {
                _LookupDeviceParameter(dictionary, manager.ActiveYPosition.DeviceName, "StagePositionY");
            }

            if (AcquisitionManager.Manager.ActiveZPosition.IsConnected)
            {
                _LookupDeviceParameter(dictionary, manager.ActiveZPosition.DeviceName, "AbsoluteZPosition");
            }

            if (AcquisitionManager.Manager.ActiveZ2Position.IsConnected)
            {
                _LookupDeviceParameter(dictionary, manager.ActiveZ2Position.DeviceName, "AbsoluteZ2Position");
            }

            return dictionary;
        }

        /// <summary>
        /// Uses the first loaded device whose name matches. If there is none, or it has no
        /// "position" parameter, nothing is added.
        /// </summary>
        private static void _LookupDeviceParameter(IDictionary<IDeviceParameter, string> metadataDeviceParameters, string deviceName, string metadataKey)
        {
            DeviceParameterSuite parameterSuite =
                HardwareManager.LoadedDevices
                    .Where(device => device.Name == deviceName)
                    .Select(device => device.Parameters)
                    .FirstOrDefault();

            // The duplicate check keeps Add from throwing when two axes share one device; the
            // first key wins, in the order X, Y, Z, Z2.
            if (parameterSuite != null && parameterSuite.ContainsKey("position") && !metadataDeviceParameters.ContainsKey(parameterSuite["position"]))
                metadataDeviceParameters.Add(parameterSuite["position"], metadataKey);
        }

        /// <summary>
        /// Queue callback run when the transfer finishes. The Hold here is the reference
        /// InternalSnapWithoutCheckingStatus later hands to its caller.
        /// </summary>
        private void _HandleTransferDone(DeviceQueueCallbackArgs deviceQueueCallbackArgs)
        {
            var acquisitionData = ((AcquisitionData)deviceQueueCallbackArgs.Data);
            _acquisitionData = acquisitionData;

            _acquisitionData.Hold();

            if (_isSaveImageRequiredInSnap)
            {
                SaveAndDisplaySnapImage(acquisitionData, UserStrings.SnapFunctionName);
            }
        }

        [SuppressMessage("Microsoft.Performance", "CA1822:MarkMembersAsStatic")]
        internal void SaveAndDisplaySnapImage(AcquisitionData data, string callingFunctionName)
        {
            // This extra hold keeps the data alive until the deferred save runs; the lambda
            // releases it after saving.
            data.Hold();

            var deferred = new Action<AcquisitionData, string>((acquisitionData, name) =>
                                                                   {
                                                                       _SaveSnappedImages(acquisitionData, name);
                                                                       acquisitionData.Release();
                                                                   });
            AppContext.BeginInvoke(deferred, data, callingFunctionName);
        }

        /// <summary>
        /// Saves the snap through the protocol manager as a single plane. Outside interactive mode
        /// it is saved as channel 0 of 1.
        /// </summary>
        private static void _SaveSnappedImages(AcquisitionData data, string callingFunctionName)
        {
            // Balanced by the Release at the end of this method.
            data.Hold();
            var protocolManager = AcquisitionManager.Manager.ProtocolManager;

            // get the channel index we're currently using
            int channelIndex = 0;
            int channelCount = 1;
            if (protocolManager.AcquisitionMode.GetValueAsEnum() == AcquisitionModeType.Interactive)
            {
                // A negative selected index is clamped to channel 0.
                channelIndex = Math.Max(0, protocolManager.InteractiveProtocol.ChannelSeries.ChannelSettingsCollection.SelectedIndex);
                channelCount = protocolManager.InteractiveProtocol.ChannelSeries.ChannelSettingsCollection.Count;
            }

            // Allocate a dummy PlaneLocation object with the right channel index
            var planeLocation = new PlaneLocation(0, 0, channelIndex, 0);

            // Wrap it together with the snapped data and save it
            var args = new AcquiredPlaneReadyEventArgs(data, planeLocation, channelCount);
            // Held for the duration of the save and released afterwards; only
            // AcquisitionFileWriteException is caught and reported, under code 1203, and it is not
            // rethrown.
            args.Hold();
            try
            {
                protocolManager.SaveAcquiredImageData(args);
            }
            catch (AcquisitionFileWriteException e)
            {
                ExceptionReporter.Reporter.HandleException(e);
                s_notificationHelper.Error(1203, callingFunctionName, e.ToString());
            }
            args.Release();

            // Release the reference on the data we got
            data.Release();
        }

        /// <summary>
        /// Throws if snapping is unavailable. If a job is already running, it only logs and
        /// returns. The completion handler later clears single-snap mode.
        /// </summary>
        public void AsynchronousSnap()
        {
            AcquisitionStatusMonitor acquisitionStatus = AcquisitionManager.Manager.AcquisitionStatusMonitor;
            if (!acquisitionStatus.IsSnapAvailable)
            {
                throw new AcquisitionFailureException("Cannot snap while another acquisition is active.");
            }

            if (!_snapJob.IsBusy)
            {
                AcquisitionManager.Manager.ProtocolManager.ApplyActiveChannelSetting();

                acquisitionStatus.SetSingleSnapModeStatus(true);
                _snapJob.BeginJob(_HandleSnapRunnerJob, _HandleSnapRunnerJobCompleted, 0);
            }
            else
            {
                s_log.Debug("Snap Job is busy");
            }
        }

        private void _HandleSnapRunnerJob(object sender, System.ComponentModel.DoWorkEventArgs e)
        {
            // Passing true makes the transfer callback queue a save with its own hold, so the
            // reference returned here can be dropped at once.
            AcquisitionData acquisitionData = InternalSnapWithoutCheckingStatus(true);
            acquisitionData.Release();
        }

        /// <summary>
        /// Blocking snap that returns the pixels with an extra hold, so the caller owns one pixel
        /// reference and must release it. Single-snap mode is cleared in finally even when the snap
        /// throws.
        /// </summary>
        public Pixels Snap()
        {
            AcquisitionStatusMonitor acquisitionStatus = AcquisitionManager.Manager.AcquisitionStatusMonitor;
            if (!acquisitionStatus.IsSnapAvailable)
            {
                throw new AcquisitionFailureException("Cannot acquire while another acquisition is active.");
            }

            s_log.Debug("Calling Snap()");
            AcquisitionData acquisitionData;
            try
            {
                AcquisitionManager.Manager.ProtocolManager.ApplyActiveChannelSetting();

                acquisitionStatus.SetSingleSnapModeStatus(true);
                acquisitionData = InternalSnapWithoutCheckingStatus(true);
            }
            finally
            {
                acquisitionStatus.SetSingleSnapModeStatus(false);
            }

            s_log.Debug("Back from Snap()");
            Pixels pixels = acquisitionData.Pixels;
            pixels.Hold();
            acquisitionData.Release();
            return pixels;
        }

        internal AcquisitionData InternalSnapWithoutCheckingStatus(bool isSaveImageRequired)
        {
            return InternalSnapWithoutCheckingStatus(AcquisitionManager.Manager.IlluminationSettingCollection.SelectedParameter, isSaveImageRequired);
        }

        /// <summary>
        /// Performs the snap without the availability check and returns data whose reference now
        /// belongs to the caller. An AcquisitionFailureException is reported as needing no bailout,
        /// then wrapped in a "Snap failed" exception.
        /// </summary>
        internal AcquisitionData InternalSnapWithoutCheckingStatus(IlluminationSetting illuminationSetting, bool isSaveImageRequired)
        {
            // Must be set before the transfer wait is queued, because the callback reads it.
            _isSaveImageRequiredInSnap = isSaveImageRequired;
            try
            {
                // This setting will be set in _handleTransferDone callback
                _acquisitionData = null;

                var metadata = CreateSnapMetadata(illuminationSetting);
                var metadataDeviceParameters = GetMetadataDeviceParameters();

                s_log.Debug("Starting ExposeForSnap");
                ExposeForSnap(illuminationSetting, metadata, metadataDeviceParameters);

                s_log.Debug("Pushing WaitForTransferDone");
                // The callback fills _acquisitionData when the image transfer finishes.
                DeviceQueueManager.PushWaitForTransferDone(null, metadata, _HandleTransferDone);

                // Blocks until every queued step, including the callback, has run or the timeout
                // expires; a timeout throws.
                bool queueIdle = DeviceQueueManager.WaitForQueueIdle(AcquisitionTimeoutConstant.WaitForDevicesTimeoutInMilliseconds);
                if (!queueIdle)
                {
                    throw new AcquisitionFailureException("Snap timed-out");
                }

                s_log.Debug("Back from WaitForQueueIdle");

                // Still null here means the callback did not deliver data before the queue went
                // idle.
                if (_acquisitionData == null)
                {
                    throw new AcquisitionFailureException("Error in transfer");
                }

                AcquisitionData tempAcquisitionData = _acquisitionData;
                _acquisitionData = null; // detaching the member variable from the object so the caller owns it
                return tempAcquisitionData;
            }
            catch (AcquisitionFailureException e)
            {
                ExceptionReporter.Reporter.HandleException(e, ExceptionStatus.NoBailoutNecessary);
                throw new AcquisitionFailureException("Snap failed", e);
            }
        }

        internal static void ExposeForSnap(Dictionary<string, object> metadata, Dictionary<IDeviceParameter, string> metadataDeviceParameters)
        {
            ExposeForSnap(AcquisitionManager.Manager.IlluminationSettingCollection.SelectedParameter, metadata, metadataDeviceParameters);
        }

        /// <summary>
        /// Requires a loaded camera. Shutters are opened, or left open when stopping live mode,
        /// then the queue waits for peripherals, exposes and waits for the exposure to finish.
        /// Shutters are closed in finally even when a step throws.
        /// </summary>
        internal static void ExposeForSnap(IlluminationSetting illuminationSetting, Dictionary<string, object> metadata, Dictionary<IDeviceParameter, string> metadataDeviceParameters)
        {
            if (!AcquisitionManager.Manager.IsCameraLoaded)
            {
                throw new AcquisitionFailureException("Cannot acquire without an active camera");
            }

            try
            {
                if (AcquisitionManager.Manager.AcquisitionStatusMonitor.IsInLiveMode)
                {
                    AcquisitionManager.Manager.Live.StopLiveButLeaveShutterOpen();
                }
                else
                {
                    illuminationSetting.OpenAllActiveShutters();
                }

                DeviceQueueManager.PushWaitForAllPeripheralOperations();

                // The cast truncates, so 12.7 ms becomes 12. Both timeouts below add margin to it:
                // with 100 ms, the expose wait allows 5100 ms and the idle wait 10100 ms.
                var exposureMs = (int)_GetExposureTimeForSnap();

                DeviceQueueManager.PushExpose(metadata, metadataDeviceParameters);

                DeviceQueueManager.PushWaitForExposeDone(exposureMs + 5000);

                DeviceQueueManager.WaitForQueueIdle(exposureMs + 10000);
            }
            finally
            {
                illuminationSetting.CloseAllActiveShutters();
            }
        }
    }
}
