namespace BelleRo.Acquisition
{
    using BelleRo.DeviceWrapper;
    using BelleRo.ErrorHandling;
    using BelleRo.Globals;
    using BelleRo.Hardware;
    using BelleRo.Utilities;
    using BelleRo.Utilities.Core;
    using BelleRo.Utilities.Parameters;
    using System;
    using System.Collections.Generic;
    using System.ComponentModel;
    using System.IO;
    using System.Linq;
    using System.Windows;

    /// <summary>
    /// Instance state covers the job flags, the callbacks and the last file path, while every
    /// hardware lookup is static and re-scans HardwareManager.LoadedDevices on each access, so the
    /// instance never caches a device reference.
    /// </summary>
    public class ZallevelDsdManager : IBackgroundCorrectionManager
    {
        /// <summary>
        /// These names match the literal strings the constructor passes to
        /// StateAccessParameter.Create for the three access parameters.
        /// </summary>
        private const string CanCalibrateNowStateAccessName = "CanCalibrateNowStateAccess";
        private const string CanRunBackgroundCorrectionNowStateAccessName = "CanRunBackgroundCorrectionNowStateAccess";
        private const string IsAvailableNowStateAccessName = "IsAvailableNowStateAccess";
        /// <summary>
        /// Background correction and calibration each get their own runner, so each job's start and
        /// completion handlers are bound per job.
        /// </summary>
        private readonly BackgroundJobRunner _backgroundCorrectionJob;
        private readonly BackgroundJobRunner _calibrationJob;
        /// <summary>
        /// Records the exact parameter objects that carry a PropertyChanged handler, so
        /// unsubscribing can detach them after a camera change even when the collection now returns
        /// different objects.
        /// </summary>
        private readonly Dictionary<AcquisitionClientParameter, PropertyChangedEventHandler> _subscribedPropertyChangedEventHandlers = new Dictionary<AcquisitionClientParameter, PropertyChangedEventHandler>();
        /// <summary>
        /// Set by _RunBackgroundCorrection for one run and cleared by the completion handler, so
        /// callbacks stop once the job has finished.
        /// </summary>
        private CollectBackgroundsCallback _backgroundCorrectionCallback;
        /// <summary>
        /// Read by _UpdateCanRunBackgroundCorrectionNowStateAccess; set true on the worker thread
        /// and false in the completion handler.
        /// </summary>
        private bool _backgroundCorrectionInProgress;
        /// <summary>
        /// The illumination used for every background snap; it lives only for one run and is
        /// cleared on completion.
        /// </summary>
        private IlluminationSetting _backgroundIlluminationSetting;
        /// <summary>
        /// Stored by CalibrateAlignment and read on the job thread; a later call overwrites both
        /// callbacks.
        /// </summary>
        private Action _calibrationBeginCallback;
        private Action<bool> _calibrationEndCallback;
        private bool _calibrationInProgress;
        /// <summary>
        /// Updated by load, save and SetLastCalibrationFile, and reloaded after each device
        /// configuration change; an empty value makes that reload a no-op because
        /// CanLoadCalibrationFile rejects empty paths.
        /// </summary>
        private string _lastCalibrationFile;

        /// <summary>
        /// Construction order matters: IsAvailableNow must exist before _LinkDsdComponents sets it,
        /// and each access parameter must be created before its dependency and its first update
        /// refer to it.
        /// </summary>
        public ZallevelDsdManager()
        {
            this._calibrationJob = ThreadManager.CreateJobRunner("Run Alignment Calibration");
            this._backgroundCorrectionJob = ThreadManager.CreateJobRunner("Run Background Correction");
            this.IsAvailableNow = StateAccessParameter.Create(null, "IsAvailableNowStateAccess");
            this.CanCalibrateNow = StateAccessParameter.Create(null, "CanCalibrateNowStateAccess");
            AcquisitionStatusMonitor acquisitionStatusMonitor = AcquisitionManager.Manager.AcquisitionStatusMonitor;
            // The dependency re-runs the handler when the status parameter changes; the handler
            // reacts only to the Value facet.
            this.CanCalibrateNow.AddDependencyOn(acquisitionStatusMonitor.Status, new Action<Facets>(this._HandleStatusChangeDependencyForCanCalibrateNow));
            // Evaluated once here so the access reflects the current camera and status from the
            // start, not only after the first status change.
            this._UpdateCanCalibrateNowStateAccess();
            // Starts as Unknown and is recomputed only when CALIBRATION_STATE changes, a
            // calibration job finishes, or the device configuration changes.
            this.CurrentCalibrationState = ValueParameter<CalibrationState>.Create(null, "CurrentCalibrationState", string.Empty, string.Empty, CalibrationState.Unknown);
            this.CanCollectBackgrounds = StateAccessParameter.Create(null, "CanRunBackgroundCorrectionNowStateAccess");
            this.CanCollectBackgrounds.AddDependencyOn(acquisitionStatusMonitor.Status, new Action<Facets>(this._HandleStatusChangeDependencyForCanRunBackgroundCorrectionNow));
            this._UpdateCanRunBackgroundCorrectionNowStateAccess();
            // The change handler is static because it acts only on looked-up devices, never on
            // instance state.
            this.IsInChangeFilterMode = ValueParameter<bool>.Create(null, "IsInChangeFilterMode", string.Empty, string.Empty, Facets.UiModifiable, false, null, new Action<ValueParameter<bool>>(ZallevelDsdManager._HandleChangeFilterModeChanged));
            // The names and initial index are read from the DSD device at this moment; user
            // changes flow back to the device through _HandleSetDsdFilterSet.
            this.ZallevelDsdFilterSet = DynamicEnumParameter.Create(null, DeviceParameterId.ZallevelDSD_FilterSet.ToString(), UserStrings.ZallevelDsdFilterSetDisplayName, UserStrings.ZallevelDsdFilterSetDescription, Facets.UiModifiable, _DsdFilterSetNames, _DsdFilterSetIndex, new Action<ValueParameter<int>>(ZallevelDsdManager._HandleSetDsdFilterSet));
            this.CurrentCalibrationTime = null;
            // An empty path means a device change before any load or save reloads nothing.
            this.SetLastCalibrationFile(string.Empty);
            this._LinkDsdComponents();
            // Both events share one handler, because either can swap the camera parameters and
            // devices this class links to.
            AcquisitionManager.DeviceConfigurationChanged += new EventHandler<EventArgs>(this._HandleDeviceConfigurationChanged);
            AcquisitionManager.ActiveCameraChanged += new EventHandler<EventArgs>(this._HandleDeviceConfigurationChanged);
            this._SubscribeToCalibrationStateChanged();
        }

        /// <summary>
        /// Detaches the same handler from both static events and drops every recorded
        /// CALIBRATION_STATE subscription.
        /// </summary>
        ~ZallevelDsdManager()
        {
            AcquisitionManager.DeviceConfigurationChanged -= new EventHandler<EventArgs>(this._HandleDeviceConfigurationChanged);
            AcquisitionManager.ActiveCameraChanged -= new EventHandler<EventArgs>(this._HandleDeviceConfigurationChanged);
            this._UnsubscribeToCalibrationStateChanged();
        }

        /// <summary>
        /// The order matters: relinking comes first because loading the file and the calibration
        /// state read both use the camera parameters of the new configuration.
        /// </summary>
        private void _HandleDeviceConfigurationChanged(object sender, EventArgs e)
        {
            this._LinkDsdComponents();
            // Pushes the remembered calibration file to the newly linked camera; nothing happens
            // if the path is empty, missing, or the camera lacks the import parameters.
            this.LoadCalibrationFile(this._lastCalibrationFile);
            // Unsubscribing before subscribing keeps one entry per parameter, since Dictionary.Add
            // throws ArgumentException when the same parameter object is added twice.
            this._UnsubscribeToCalibrationStateChanged();
            this._SubscribeToCalibrationStateChanged();
            this._UpdateCanCalibrateNowStateAccess();
            this._UpdateCurrentCalibrationState();
        }

        /// <summary>
        /// Entering change-filter mode moves the AMH lamp shutter to position 0 and puts the DSD
        /// into standby. Leaving it only clears standby, so the shutter keeps whatever position it
        /// has until something else moves it.
        /// </summary>
        private static void _HandleChangeFilterModeChanged(ValueParameter<bool> obj)
        {
            if (obj.GetValue())
            {
                // If no device named AMH Lamp Shutter is loaded, the lookup yields null and
                // _GetDeviceParameter turns the call into a no-op.
                _SetDeviceParameterValue<int>(_AmhDeviceLampShutter, "position", 0);
                _SetDsdStandbyMode(true);
            }
            else
            {
                _SetDsdStandbyMode(false);
            }
        }

        /// <summary>
        /// Calibration needs the camera to expose the start-calibration popup command, snaps to be
        /// available, and no calibration already running; short-circuiting skips the status monitor
        /// when the command is absent.
        /// </summary>
        private void _UpdateCanCalibrateNowStateAccess()
        {
            bool canCalibrate = _IsCameraParameterAvailable(VInputOption.POPUP_COMMAND_DSD_START_CALIBRATION.ToString());
            if (canCalibrate)
            {
                AcquisitionStatusMonitor acquisitionStatusMonitor = AcquisitionManager.Manager.AcquisitionStatusMonitor;
                canCalibrate = acquisitionStatusMonitor.IsSnapAvailable && !this._calibrationInProgress;
            }
            this.CanCalibrateNow.SetIsModifiable(canCalibrate);
        }

        /// <summary>
        /// Other facets of the status parameter are ignored, so only value changes re-evaluate the
        /// access.
        /// </summary>
        private void _HandleStatusChangeDependencyForCanCalibrateNow(Facets facets)
        {
            if (facets == Facets.Value)
            {
                this._UpdateCanCalibrateNowStateAccess();
            }
        }

        /// <summary>
        /// Switching the protocol status to acquire and back lets the status monitor report the
        /// calibration as an acquisition; re-evaluating the access afterwards applies the new flag.
        /// </summary>
        private void _SetCalibrationInProgress(bool inProgress)
        {
            this._calibrationInProgress = inProgress;
            AcquisitionStatusMonitor acquisitionStatusMonitor = AcquisitionManager.Manager.AcquisitionStatusMonitor;
            if (this._calibrationInProgress)
            {
                acquisitionStatusMonitor.SetProtocolStatusToAcquire();
            }
            else
            {
                acquisitionStatusMonitor.ProtocolAcquisitionCompleted();
            }
            this._UpdateCanCalibrateNowStateAccess();
        }

        /// <summary>
        /// All out values start as null, so any parameter that cannot be read leaves nothing to
        /// restore. The current illumination is captured only when a calibration illumination is
        /// given, because only then is it replaced. Afterwards calibration mode is on, the software
        /// trigger is off, exposure is 300, binning is 1 when it was readable, and the ROI is full
        /// chip when it was readable.
        /// </summary>
        private static void _PrepareForCalibration(DeviceSetting<IlluminationSettingItem> illum, out IlluminationSetting illumToRestore, out double? exposureToRestore, out double? binningToRestore, out Rect? roiToRestore)
        {
            illumToRestore = null;
            exposureToRestore = null;
            binningToRestore = null;
            roiToRestore = null;
            if (illum != null)
            {
                if (AcquisitionManager.Manager != null)
                {
                    illumToRestore = AcquisitionManager.Manager.IlluminationSettingCollection.SelectedParameter;
                }
                _SelectIlluminationSetting(illum);
            }
            // Calibration mode is switched on before the camera settings change;
            // _RestoreFromCalibration switches it off only after restoring them.
            _SetDsdCalibrationMode(true);
            double num;
            // The saved values come from the cached parameter Value without a device round trip,
            // unlike the synchronous reads further down.
            if (_GetCameraParameterValue<double>("Exposure", out num))
            {
                exposureToRestore = new double?(num);
            }
            double num2;
            if (_GetCameraParameterValue<double>(CameraParameter.Binning, out num2))
            {
                binningToRestore = new double?(num2);
            }
            int num3;
            int num4;
            int num5;
            int num6;
            // The ROI counts as readable only if all four parts are available; short-circuiting
            // stops at the first missing one. For example, RoiX 10, RoiY 20, RoiWidth 640 and
            // RoiHeight 480 give Rect(10, 20, 640, 480).
            if ((_GetCameraParameterValue<int>("RoiX", out num3) && _GetCameraParameterValue<int>("RoiY", out num4)) && (_GetCameraParameterValue<int>("RoiWidth", out num5) && _GetCameraParameterValue<int>("RoiHeight", out num6)))
            {
                roiToRestore = new Rect?(new Rect(num3, num4, num5, num6));
            }
            // Each synchronous set waits for the device queue only when the parameter exists, so a
            // camera without it skips the wait.
            _SynchronousSetCameraParameterValue<bool>(CameraParameter.CAMERA_PARAM_TRIGGER_SOFTWARE, false);
            _SynchronousSetCameraParameterValue<int>("Exposure", 300);
            int num7;
            _SynchronousGetCameraParameterValue<int>("MaxPixelWidth", out num7);
            int num8;
            _SynchronousGetCameraParameterValue<int>("MaxPixelHeight", out num8);
            // Binning is forced to 1 only when the old binning was captured, so the restore step
            // always has a value to put back.
            if (binningToRestore.HasValue)
            {
                _SynchronousSetCameraParameterValue<int>(CameraParameter.Binning, 1);
            }
            if (roiToRestore.HasValue)
            {
                if (AcquisitionManager.Manager != null)
                {
                    AcquisitionManager.Manager.RoiToFullChip();
                }
                // Waits up to 10000 ms for the full-chip ROI to reach the camera before
                // the snap.
                DeviceQueueManager.WaitForQueueIdle(AcquisitionTimeoutConstant.WaitForDevicesTimeoutInMilliseconds);
            }
        }

        /// <summary>
        /// Undoes _PrepareForCalibration: the software trigger is turned back on unconditionally,
        /// then each captured value is put back if present, and DSD calibration mode is switched
        /// off last.
        /// </summary>
        private static void _RestoreFromCalibration(DeviceSetting<IlluminationSettingItem> illumToRestore, double? exposureToRestore, double? binningToRestore, Rect? roiToRestore)
        {
            _SynchronousSetCameraParameterValue<bool>(CameraParameter.CAMERA_PARAM_TRIGGER_SOFTWARE, true);
            if (illumToRestore != null)
            {
                // Selection only queues the setting, so the illumination may still be switching
                // when this method returns.
                _SelectIlluminationSetting(illumToRestore);
            }
            if (exposureToRestore.HasValue)
            {
                _SynchronousSetCameraParameterValue<double>("Exposure", exposureToRestore.Value);
            }
            if (binningToRestore.HasValue)
            {
                _SynchronousSetCameraParameterValue<double?>(CameraParameter.Binning, binningToRestore);
            }
            if (roiToRestore.HasValue)
            {
                Rect rect = roiToRestore.Value;
                // A saved ROI of exactly Rect(0, 0, 1, 1) goes back to full chip; any other ROI,
                // such as Rect(10, 20, 640, 480), is passed to SetRoi(10, 20, 640, 480), and the
                // int casts truncate any fractional part.
                if (rect.Left == 0 && rect.Top == 0 && rect.Width == 1 && rect.Height == 1)
                {
                    AcquisitionManager.Manager.RoiToFullChip();
                }
                else
                {
                    AcquisitionManager.Manager.SetRoi((int)roiToRestore.Value.Left, (int)roiToRestore.Value.Top, (int)roiToRestore.Value.Width, (int)roiToRestore.Value.Height);
                }
            }
            _SetDsdCalibrationMode(false);
        }

        /// <summary>
        /// Pushes the setting onto the device queue and returns without waiting for it to take
        /// effect.
        /// </summary>
        private static void _SelectIlluminationSetting(DeviceSetting<IlluminationSettingItem> illum)
        {
            illum.AddToQueue();
        }

        /// <summary>
        /// Success means only that the snap returned a data object; the image content is not
        /// checked.
        /// </summary>
        private static bool _SynchronousSnap(IlluminationSetting illum)
        {
            AcquisitionData data = AcquisitionManager.Manager.AcquisitionSnap.InternalSnapWithoutCheckingStatus(illum, true);
            return (data != null);
        }

        /// <summary>
        /// Queues the alignment calibration and blocks up to 180000 ms. The callback
        /// flips the result only on an explicit Failure message, so a timeout with no message still
        /// reports success.
        /// </summary>
        private static bool _SynchronousCalibrateAlignment()
        {
            // Stays true unless the queue callback reports an Error message.
            bool success = true;
            // The lambda captures the local, so a callback on another thread can clear it before
            // WaitForQueueIdle returns.
            DeviceQueueManager.PushCameraCalibrateAlignment((DeviceQueueCallbackArgs args) => { if (args.Message == DeviceQueueMessage.Error) { success = false; } });
            DeviceQueueManager.WaitForQueueIdle(AcquisitionTimeoutConstant.WaitForZallevelDsdCalibrationTimeoutInMilliseconds);
            return success;
        }

        /// <summary>
        /// If snaps are unavailable when the job starts, nothing runs, including both callbacks,
        /// but the completion handler still runs. Otherwise the begin callback fires, the camera is
        /// prepared, one snap is taken, and alignment is calibrated only if the snap returned data.
        /// The camera is restored, the time and state are updated, and the end callback always
        /// receives the result.
        /// </summary>
        private void _HandleCalibrationJobStarted(object sender, DoWorkEventArgs e)
        {
            AcquisitionStatusMonitor acquisitionStatusMonitor = AcquisitionManager.Manager.AcquisitionStatusMonitor;
            if (acquisitionStatusMonitor.IsSnapAvailable)
            {
                bool success = false;
                try
                {
                    if (this._calibrationBeginCallback != null)
                    {
                        this._calibrationBeginCallback();
                    }
                    // A null or non-IlluminationSetting argument becomes null, so the current
                    // illumination is neither saved nor replaced.
                    IlluminationSetting argument = e.Argument as IlluminationSetting;
                    // The flag is set here on the job thread but cleared only in
                    // _HandleCalibrationJobCompleted, so it stays set until the runner reports
                    // completion.
                    this._SetCalibrationInProgress(true);
                    // These locals are passed as out arguments, and out writes land in them
                    // directly, so whatever _PrepareForCalibration captured before throwing is
                    // still restored in the finally block.
                    IlluminationSetting illumToRestore = null;
                    double? exposureToRestore = null;
                    double? binningToRestore = null;
                    Rect? roiToRestore = null;
                    try
                    {
                        _PrepareForCalibration(argument, out illumToRestore, out exposureToRestore, out binningToRestore, out roiToRestore);
                        // A failed snap leaves success false, so alignment is not attempted on
                        // missing data.
                        if (_SynchronousSnap(argument))
                        {
                            success = _SynchronousCalibrateAlignment();
                        }
                    }
                    finally
                    {
                        // Runs even when preparation, the snap or the calibration throws, so the
                        // camera leaves the fixed calibration setup either way.
                        _RestoreFromCalibration(illumToRestore, exposureToRestore, binningToRestore, roiToRestore);
                    }
                    if (success)
                    {
                        // Only a successful run stamps the time; a failed one keeps the previous
                        // calibration or file time.
                        this.CurrentCalibrationTime = new DateTime?(DateTime.Now);
                    }
                    // The state is re-read from the camera whether or not the run succeeded.
                    this._UpdateCurrentCalibrationState();
                }
                finally
                {
                    // The end callback runs even when an exception escapes; success is then
                    // whatever had been assigned, false if the calibration was never reached.
                    if (this._calibrationEndCallback != null)
                    {
                        this._calibrationEndCallback(success);
                    }
                }
            }
        }

        /// <summary>
        /// Clears the flag set by the worker and ends the acquire status, which re-enables
        /// CanCalibrateNow when snaps are available.
        /// </summary>
        private void _HandleCalibrationJobCompleted(object sender, RunWorkerCompletedEventArgs e)
        {
            this._SetCalibrationInProgress(false);
        }

        /// <summary>
        /// When CanCalibrateNow is not modifiable, the call does nothing and neither callback is
        /// invoked or stored.
        /// </summary>
        public void CalibrateAlignment(IlluminationSetting illuminationSetting, Action beginCallback, Action<bool> endCallback)
        {
            if (this.CanCalibrateNow.GetIsModifiable())
            {
                this._calibrationBeginCallback = beginCallback;
                this._calibrationEndCallback = endCallback;
                this._calibrationJob.BeginJob(new Action<object, DoWorkEventArgs>(this._HandleCalibrationJobStarted), new Action<object, RunWorkerCompletedEventArgs>(this._HandleCalibrationJobCompleted), illuminationSetting);
            }
        }

        /// <summary>
        /// Returns false when no camera is loaded; otherwise the parameter must both exist in the
        /// collection and report itself available.
        /// </summary>
        private static bool _IsCameraParameterAvailable(string parameterName)
        {
            bool available = false;
            if (AcquisitionManager.Manager.IsCameraLoaded)
            {
                CollectionParameter<AcquisitionClientParameter> cameraParameterCollection = AcquisitionManager.Manager.GetCameraParameterCollection();
                available = cameraParameterCollection.ContainsId(parameterName) && cameraParameterCollection[parameterName].GetIsAvailable();
            }
            return available;
        }

        private static bool _IsCameraParameterAvailable(CameraParameter parameter)
        {
            return _IsCameraParameterAvailable(parameter.ToString());
        }

        /// <summary>
        /// Waits up to the device timeout for a fresh value from the camera; when the parameter is
        /// unavailable, it returns false and leaves value at default(T).
        /// </summary>
        private static bool _SynchronousGetCameraParameterValue<T>(string parameterName, out T value)
        {
            value = default(T);
            bool succeeded = false;
            if (_IsCameraParameterAvailable(parameterName))
            {
                CollectionParameter<AcquisitionClientParameter> cameraParameterCollection = AcquisitionManager.Manager.GetCameraParameterCollection();
                value = (T)cameraParameterCollection[parameterName].SynchronousGetValue(AcquisitionTimeoutConstant.WaitForDevicesTimeoutInMilliseconds);
                succeeded = true;
            }
            return succeeded;
        }

        private static bool _SynchronousGetCameraParameterValue<T>(CameraParameter parameter, out T value)
        {
            return _SynchronousGetCameraParameterValue<T>(parameter.ToString(), out value);
        }

        /// <summary>
        /// Reads the cached Value without waiting on the device; an unavailable parameter gives
        /// false and default(T).
        /// </summary>
        private static bool _GetCameraParameterValue<T>(string parameterName, out T value)
        {
            value = default(T);
            bool succeeded = false;
            if (_IsCameraParameterAvailable(parameterName))
            {
                CollectionParameter<AcquisitionClientParameter> cameraParameterCollection = AcquisitionManager.Manager.GetCameraParameterCollection();
                value = (T)cameraParameterCollection[parameterName].Value;
                succeeded = true;
            }
            return succeeded;
        }

        private static bool _GetCameraParameterValue<T>(CameraParameter parameter, out T value)
        {
            return _GetCameraParameterValue<T>(parameter.ToString(), out value);
        }

        /// <summary>
        /// Waiting for queue idle only after a successful write makes the value reach the device
        /// before the caller continues.
        /// </summary>
        private static bool _SynchronousSetCameraParameterValue<T>(string parameterName, T value)
        {
            bool written = _SetCameraParameterValue<T>(parameterName, value);
            if (written)
            {
                DeviceQueueManager.WaitForQueueIdle(AcquisitionTimeoutConstant.WaitForDevicesTimeoutInMilliseconds);
            }
            return written;
        }

        private static void _SynchronousSetCameraParameterValue<T>(CameraParameter parameter, T value)
        {
            _SynchronousSetCameraParameterValue<T>(parameter.ToString(), value);
        }

        /// <summary>
        /// Assigns the value without waiting, so the device may not have applied it when this
        /// returns.
        /// </summary>
        private static bool _SetCameraParameterValue<T>(string parameterName, T value)
        {
            bool written = false;
            if (_IsCameraParameterAvailable(parameterName))
            {
                CollectionParameter<AcquisitionClientParameter> cameraParameterCollection = AcquisitionManager.Manager.GetCameraParameterCollection();
                cameraParameterCollection[parameterName].Value = value;
                written = true;
            }
            return written;
        }

        /// <summary>
        /// Yields null for a null device or an unknown parameter name, so callers can chain lookups
        /// without their own null checks.
        /// </summary>
        private static IDeviceParameter _GetDeviceParameter(IDevice device, string parameterName)
        {
            IDeviceParameter parameter = null;
            return ((device != null) && device.Parameters.TryGetValue(parameterName, out parameter)) ? parameter : null;
        }

        /// <summary>
        /// Returns whether the parameter was found and written; the write is skipped otherwise.
        /// </summary>
        private static bool _SetDeviceParameterValue<T>(IDevice device, string parameterName, T value)
        {
            IDeviceParameter parameter = _GetDeviceParameter(device, parameterName);
            if (parameter != null)
            {
                parameter.SetValueAsObject(value);
            }
            return (parameter != null);
        }

        /// <summary>
        /// Without a loaded DSD device, both calibration and standby mode changes are silently
        /// skipped.
        /// </summary>
        private static void _SetDsdMode(DeviceParameterId id, bool enabled)
        {
            IDevice device = _DsdDevice;
            if (device != null)
            {
                _SetDeviceParameterValue<bool>(device, id.ToString(), enabled);
            }
        }

        private static void _SetDsdCalibrationMode(bool enabled)
        {
            _SetDsdMode(DeviceParameterId.DSD_CALIB_MODE, enabled);
        }

        private static void _SetDsdStandbyMode(bool enabled)
        {
            _SetDsdMode(DeviceParameterId.DSD_STANDBY_MODE, enabled);
        }

        /// <summary>
        /// The DSD device is the first loaded device exposing the DSD interface parameter; it is
        /// looked up anew on each access, so it follows hardware reloads.
        /// </summary>
        private static IDevice _DsdDevice
        {
            get
            {
                return HardwareManager.LoadedDevices.FirstOrDefault<IDevice>(device => device.Parameters.ContainsKey("ZallevelDsdDeviceInterface"));
            }
        }

        /// <summary>
        /// The AMH device is found the same way, by the presence of its interface parameter.
        /// </summary>
        private static IDevice _AmhDevice
        {
            get
            {
                return HardwareManager.LoadedDevices.FirstOrDefault<IDevice>(device => device.Parameters.ContainsKey("ZallevelMetalHalideDeviceInterface"));
            }
        }

        /// <summary>
        /// The shutter is matched by its exact device name; the as-cast yields null when that
        /// device is not a BinaryDevice, as does an empty match.
        /// </summary>
        private static BinaryDevice _AmhDeviceLampShutter
        {
            get
            {
                return (from device in HardwareManager.LoadedDevices
                        where device.Name == "AMH Lamp Shutter"
                        select device as BinaryDevice).FirstOrDefault<BinaryDevice>();
            }
        }

        /// <summary>
        /// Returns IntPtr.Zero when there is no DSD device or its parameter value is not a
        /// DeviceIntPtr; the indexer cannot miss, because the device was chosen for containing that
        /// key.
        /// </summary>
        private static IntPtr _GetDsdInterfacePtrFromDevice()
        {
            IntPtr zero = IntPtr.Zero;
            IDevice device = _DsdDevice;
            if (device != null)
            {
                DeviceIntPtr ptr = device.Parameters["ZallevelDsdDeviceInterface"].GetValueAsObject() as DeviceIntPtr;
                if (ptr != null)
                {
                    zero = ptr.Pointer;
                }
            }
            return zero;
        }

        /// <summary>
        /// Same lookup as the DSD pointer, for the AMH interface; a zero result still lets linking
        /// go on.
        /// </summary>
        private static IntPtr _GetAmhInterfacePtrFromDevice()
        {
            IntPtr zero = IntPtr.Zero;
            IDevice device = _AmhDevice;
            if (device != null)
            {
                DeviceIntPtr ptr = device.Parameters["ZallevelMetalHalideDeviceInterface"].GetValueAsObject() as DeviceIntPtr;
                if (ptr != null)
                {
                    zero = ptr.Pointer;
                }
            }
            return zero;
        }

        /// <summary>
        /// Linking needs a loaded camera exposing the processing-interface creator and both handle
        /// parameters, plus a non-zero DSD pointer. It then writes the handles, waits for the
        /// device queue, and reads back the DSD interface, and only a non-zero read-back pointer
        /// makes IsAvailableNow true. Every other path sets it false.
        /// </summary>
        private void _LinkDsdComponents()
        {
            bool available = false;
            if (AcquisitionManager.Manager.IsCameraLoaded)
            {
                CollectionParameter<AcquisitionClientParameter> cameraParameterCollection = AcquisitionManager.Manager.GetCameraParameterCollection();
                AcquisitionClientParameter parameter = null;
                // This is the same check _IsCameraParameterAvailable makes, written inline for
                // this parameter.
                if (cameraParameterCollection.ContainsId("CreateZallevelProcessingInterface") && cameraParameterCollection["CreateZallevelProcessingInterface"].GetIsAvailable())
                {
                    parameter = cameraParameterCollection["CreateZallevelProcessingInterface"];
                }
                AcquisitionClientParameter parameter2 = null;
                if (_IsCameraParameterAvailable(CameraParameter.ZallevelDSD_DsdInterfaceHandle))
                {
                    parameter2 = cameraParameterCollection[CameraParameter.ZallevelDSD_DsdInterfaceHandle.ToString()];
                }
                AcquisitionClientParameter parameter3 = null;
                if (_IsCameraParameterAvailable(CameraParameter.ZallevelDSD_AcousticFilterInterfaceHandle))
                {
                    parameter3 = cameraParameterCollection[CameraParameter.ZallevelDSD_AcousticFilterInterfaceHandle.ToString()];
                }
                if (((parameter != null) && (parameter2 != null)) && (parameter3 != null))
                {
                    IntPtr dsdInterfacePtrFromDevice = _GetDsdInterfacePtrFromDevice();
                    IntPtr amhInterfacePtrFromDevice = _GetAmhInterfacePtrFromDevice();
                    // The AMH pointer is not checked, so a missing AMH device links the DSD with a
                    // zero acoustic filter handle.
                    if (dsdInterfacePtrFromDevice != IntPtr.Zero)
                    {
                        parameter.Value = true;
                        parameter2.Value = dsdInterfacePtrFromDevice;
                        parameter3.Value = amhInterfacePtrFromDevice;
                        // Waiting lets the camera act on the three writes before the read-back,
                        // which would otherwise see the previous state.
                        DeviceQueueManager.WaitForQueueIdle(AcquisitionTimeoutConstant.WaitForDevicesTimeoutInMilliseconds);
                        DeviceIntPtr ptr;
                        available = _SynchronousGetCameraParameterValue<DeviceIntPtr>(CameraParameter.ZallevelDSD_DsdInterface, out ptr) && (ptr.Pointer != IntPtr.Zero);
                    }
                }
            }
            this.IsAvailableNow.SetIsAvailable(available);
        }

        /// <summary>
        /// Laser line values are 1-based, with 0 meaning none: each non-zero value v becomes
        /// channel v - 1, so LaserLine1 = 3 gives channel 2. It returns false when LaserLine1 is
        /// unavailable or reads 0. Otherwise the current camera channel is kept if it is in the
        /// list, and the first listed channel is selected if it is not.
        /// </summary>
        public bool SelectDsdChannel()
        {
            List<int> availableChannels = new List<int>();
            if (!_IsCameraParameterAvailable(CameraParameter.ZallevelDsd_LaserLine1))
            {
                return false;
            }
            int laserLine1 = 0;
            // A failed read leaves laserLine1 at 0, which is handled the same as no laser line.
            _SynchronousGetCameraParameterValue(CameraParameter.ZallevelDsd_LaserLine1, out laserLine1);
            if (laserLine1 != 0)
            {
                availableChannels.Add(laserLine1 - 1);
                if (_IsCameraParameterAvailable(CameraParameter.ZallevelDsd_LaserLine2))
                {
                    // Each synchronous read of LaserLine2 is treated as the next line, and the
                    // loop ends only when a read yields 0.
                    while (true)
                    {
                        _SynchronousGetCameraParameterValue(CameraParameter.ZallevelDsd_LaserLine2, out laserLine1);
                        if (laserLine1 == 0)
                        {
                            break;
                        }
                        availableChannels.Add(laserLine1 - 1);
                    }
                }
            }
            if (availableChannels.Count < 1)
            {
                return false;
            }
            if (!availableChannels.Contains(AcquisitionManager.Manager.SelectedCameraChannel))
            {
                AcquisitionManager.Manager.SelectCurrentChannel(availableChannels[0]);
            }
            return true;
        }

        /// <summary>
        /// Returns false and changes nothing when CanLoadCalibrationFile rejects the path. On
        /// success the calibration time becomes the file's last write time, not the current time,
        /// and the path is remembered for reloads after device changes. The import is triggered
        /// without waiting for it to finish.
        /// </summary>
        public bool LoadCalibrationFile(string filePath)
        {
            bool success = false;
            if (this.CanLoadCalibrationFile(filePath))
            {
                CollectionParameter<AcquisitionClientParameter> cameraParameterCollection = AcquisitionManager.Manager.GetCameraParameterCollection();
                // The path parameter is set before the import trigger, the same order
                // SaveCalibrationFile uses for export.
                cameraParameterCollection[CameraParameter.ZallevelDSD_CalibrationFilePath.ToString()].Value = filePath;
                cameraParameterCollection[VInputOption.DSD_TRIGGER_FILE_IMPORT.ToString()].Value = true;
                this.CurrentCalibrationTime = new DateTime?(File.GetLastWriteTime(filePath));
                this.SetLastCalibrationFile(filePath);
                success = true;
            }
            return success;
        }

        /// <summary>
        /// Does nothing when the camera lacks the path or export parameters. The calibration time
        /// is left unchanged, but the path is remembered, so a later device change reloads this
        /// file.
        /// </summary>
        public void SaveCalibrationFile(string filePath)
        {
            if (CanSaveCalibrationFile)
            {
                CollectionParameter<AcquisitionClientParameter> cameraParameterCollection = AcquisitionManager.Manager.GetCameraParameterCollection();
                cameraParameterCollection[CameraParameter.ZallevelDSD_CalibrationFilePath.ToString()].Value = filePath;
                cameraParameterCollection[VInputOption.DSD_TRIGGER_FILE_EXPORT.ToString()].Value = true;
                this.SetLastCalibrationFile(filePath);
            }
        }

        /// <summary>
        /// A subscription is made only when CALIBRATION_STATE is available; the IsCameraLoaded test
        /// is already implied by that check.
        /// </summary>
        private void _SubscribeToCalibrationStateChanged()
        {
            if (_IsCameraParameterAvailable(CameraParameter.CALIBRATION_STATE) && AcquisitionManager.Manager.IsCameraLoaded)
            {
                CollectionParameter<AcquisitionClientParameter> cameraParameterCollection = AcquisitionManager.Manager.GetCameraParameterCollection();
                AcquisitionClientParameter key = cameraParameterCollection[CameraParameter.CALIBRATION_STATE.ToString()];
                key.PropertyChanged += new PropertyChangedEventHandler(this._HandleCalibrationStatePropertyChanged);
                // A separate delegate is stored, but removal still works, because delegates to the
                // same method and target compare equal.
                this._subscribedPropertyChangedEventHandlers.Add(key, new PropertyChangedEventHandler(this._HandleCalibrationStatePropertyChanged));
            }
        }

        /// <summary>
        /// Works on an empty dictionary, and clearing afterwards keeps a second call from detaching
        /// handlers twice.
        /// </summary>
        private void _UnsubscribeToCalibrationStateChanged()
        {
            foreach (KeyValuePair<AcquisitionClientParameter, PropertyChangedEventHandler> pair in this._subscribedPropertyChangedEventHandlers)
            {
                pair.Key.PropertyChanged -= pair.Value;
            }
            this._subscribedPropertyChangedEventHandlers.Clear();
        }

        /// <summary>
        /// Every property change on the parameter, whatever the property name, triggers a fresh
        /// synchronous read of the state.
        /// </summary>
        private void _HandleCalibrationStatePropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            this._UpdateCurrentCalibrationState();
        }

        /// <summary>
        /// A readable true gives Valid and false gives Invalid; an unavailable parameter or no
        /// loaded camera gives Unknown.
        /// </summary>
        private void _UpdateCurrentCalibrationState()
        {
            CalibrationState value;
            bool calibrationValid;
            if (_SynchronousGetCameraParameterValue<bool>(CameraParameter.CALIBRATION_STATE, out calibrationValid))
            {
                value = calibrationValid ? CalibrationState.Valid : CalibrationState.Invalid;
            }
            else
            {
                value = CalibrationState.Unknown;
            }
            this.CurrentCalibrationState.Value = value;
        }

        /// <summary>
        /// Forwards the user's choice to the device through the _DsdFilterSetIndex setter, which
        /// also refreshes the device's position names.
        /// </summary>
        private static void _HandleSetDsdFilterSet(ValueParameter<int> obj)
        {
            _DsdFilterSetIndex = (int)obj.Value;
        }

        /// <summary>
        /// Background collection needs snaps available, no collection running, and the camera able
        /// to save a processed background file.
        /// </summary>
        private void _UpdateCanRunBackgroundCorrectionNowStateAccess()
        {
            AcquisitionStatusMonitor acquisitionStatusMonitor = AcquisitionManager.Manager.AcquisitionStatusMonitor;
            this.CanCollectBackgrounds.SetIsModifiable((acquisitionStatusMonitor.IsSnapAvailable && !this._backgroundCorrectionInProgress) && this.CanSaveBackgroundFile);
        }

        private void _HandleStatusChangeDependencyForCanRunBackgroundCorrectionNow(Facets facets)
        {
            if (facets == Facets.Value)
            {
                this._UpdateCanRunBackgroundCorrectionNowStateAccess();
            }
        }

        /// <summary>
        /// Mirrors _SetCalibrationInProgress for the background job, including the protocol status
        /// change.
        /// </summary>
        private void _SetBackgroundCorrectionInProgress(bool inProgress)
        {
            this._backgroundCorrectionInProgress = inProgress;
            AcquisitionStatusMonitor acquisitionStatusMonitor = AcquisitionManager.Manager.AcquisitionStatusMonitor;
            if (this._backgroundCorrectionInProgress)
            {
                acquisitionStatusMonitor.SetProtocolStatusToAcquire();
            }
            else
            {
                acquisitionStatusMonitor.ProtocolAcquisitionCompleted();
            }
            this._UpdateCanRunBackgroundCorrectionNowStateAccess();
        }

        /// <summary>
        /// Unlike calibration, this always captures the selected illumination and never touches
        /// binning or the DSD calibration mode. Exposure is fixed at 0x1388 and the ROI goes to
        /// full chip only when all four ROI parts were readable.
        /// </summary>
        private static void _PrepareForBackgroundCorrection(out IlluminationSetting illumToRestore, out double? exposureToRestore, out Rect? roiToRestore)
        {
            illumToRestore = null;
            exposureToRestore = null;
            roiToRestore = null;
            if (AcquisitionManager.Manager != null)
            {
                illumToRestore = AcquisitionManager.Manager.IlluminationSettingCollection.SelectedParameter;
            }
            double num;
            if (_GetCameraParameterValue<double>("Exposure", out num))
            {
                exposureToRestore = new double?(num);
            }
            int num2;
            int num3;
            int num4;
            int num5;
            if ((_GetCameraParameterValue<int>("RoiX", out num2) && _GetCameraParameterValue<int>("RoiY", out num3)) && (_GetCameraParameterValue<int>("RoiWidth", out num4) && _GetCameraParameterValue<int>("RoiHeight", out num5)))
            {
                roiToRestore = new Rect?(new Rect(num2, num3, num4, num5));
            }
            _SynchronousSetCameraParameterValue<bool>(CameraParameter.CAMERA_PARAM_TRIGGER_SOFTWARE, false);
            _SynchronousSetCameraParameterValue<int>("Exposure", 0x1388);
            int num6;
            _SynchronousGetCameraParameterValue<int>("MaxPixelWidth", out num6);
            int num7;
            _SynchronousGetCameraParameterValue<int>("MaxPixelHeight", out num7);
            if (roiToRestore.HasValue)
            {
                if (AcquisitionManager.Manager != null)
                {
                    AcquisitionManager.Manager.RoiToFullChip();
                }
                DeviceQueueManager.WaitForQueueIdle(AcquisitionTimeoutConstant.WaitForDevicesTimeoutInMilliseconds);
            }
        }

        /// <summary>
        /// Unlike the calibration restore, a saved ROI always goes through SetRoi, with no
        /// full-chip special case.
        /// </summary>
        private static void _RestoreFromBackgroundCorrection(DeviceSetting<IlluminationSettingItem> illumToRestore, double? exposureToRestore, Rect? roiToRestore)
        {
            _SynchronousSetCameraParameterValue<bool>(CameraParameter.CAMERA_PARAM_TRIGGER_SOFTWARE, true);
            if (illumToRestore != null)
            {
                _SelectIlluminationSetting(illumToRestore);
            }
            if (exposureToRestore.HasValue)
            {
                _SynchronousSetCameraParameterValue<double>("Exposure", exposureToRestore.Value);
            }
            if (roiToRestore.HasValue)
            {
                AcquisitionManager.Manager.SetRoi((int)roiToRestore.Value.Left, (int)roiToRestore.Value.Top, (int)roiToRestore.Value.Width, (int)roiToRestore.Value.Height);
            }
        }

        /// <summary>
        /// Reading the field into a local once means the null check and the call use the same
        /// delegate, even if the completion handler clears the field in between.
        /// </summary>
        private void _RaiseCallback(IlluminationSetting setting, BackgroundCorrectionAcquisitionState state)
        {
            CollectBackgroundsCallback callback = this._backgroundCorrectionCallback;
            if (callback != null)
            {
                callback(setting, state);
            }
        }

        /// <summary>
        /// The argument must implement ICollection&lt;IlluminationSetting&gt;; anything else makes
        /// the cast null, and the job then does nothing. For settings A and B, callbacks run as
        /// (null, Pending), (A, Pending), (B, Pending), (A, Acquiring), (A, Success), (B,
        /// Acquiring), (B, Success), (A, Idle), (B, Idle), (null, Idle).
        /// </summary>
        private void _HandleBackgroundCorrectionJobStarted(object sender, DoWorkEventArgs e)
        {
            AcquisitionStatusMonitor acquisitionStatusMonitor = AcquisitionManager.Manager.AcquisitionStatusMonitor;
            if (acquisitionStatusMonitor.IsSnapAvailable)
            {
                ICollection<IlluminationSetting> settings = e.Argument as ICollection<IlluminationSetting>;
                if (settings != null)
                {
                    // A null setting stands for the run as a whole, announced before and after the
                    // per-setting callbacks.
                    this._RaiseCallback(null, BackgroundCorrectionAcquisitionState.Pending);
                    foreach (IlluminationSetting setting in settings)
                    {
                        this._RaiseCallback(setting, BackgroundCorrectionAcquisitionState.Pending);
                    }
                    this._SetBackgroundCorrectionInProgress(true);
                    IProgressStatus progress = null;
                    IlluminationSetting illumToRestore;
                    double? exposureToRestore;
                    Rect? roiToRestore;
                    _PrepareForBackgroundCorrection(out illumToRestore, out exposureToRestore, out roiToRestore);
                    int step;
                    int @operator;
                    try
                    {
                        step = 0;
                        @operator = settings.Count;
                        // Progress runs from 0 to the number of settings, one step per completed
                        // setting.
                        progress = ProgressStatusService.ProgressBegin(DeviceQueueManager.FacilityId, 1001, ProgressStatusOptions.ShowElapsedTime, 0, @operator);
                        foreach (IlluminationSetting setting2 in settings)
                        {
                            // It starts false, so a cancel break or an exception inside the try
                            // still reports Failure for the current setting from the finally
                            // block.
                            bool snapped = false;
                            try
                            {
                                this._RaiseCallback(setting2, BackgroundCorrectionAcquisitionState.Acquiring);
                                // Cancellation is checked between each step, so a cancel request
                                // stops the loop before the next device action.
                                if (ProgressStatusService.ProgressContinue(progress, step, @operator) == ProgressOperationState.Canceled)
                                {
                                    break;
                                }
                                // The setting's own illumination is queued first; when a
                                // background illumination other than the one named < None > is
                                // given, it is queued next, and the snap uses that background
                                // illumination.
                                _SelectIlluminationSetting(setting2);
                                if (ProgressStatusService.ProgressContinue(progress, step, @operator) == ProgressOperationState.Canceled)
                                {
                                    break;
                                }
                                if ((this._backgroundIlluminationSetting != null) && (this._backgroundIlluminationSetting != AcquisitionManager.Manager.GetIlluminationSettingByName("< None >")))
                                {
                                    _SelectIlluminationSetting(this._backgroundIlluminationSetting);
                                }
                                if (ProgressStatusService.ProgressContinue(progress, step, @operator) == ProgressOperationState.Canceled)
                                {
                                    break;
                                }
                                snapped = _SynchronousSnap(this._backgroundIlluminationSetting);
                            }
                            finally
                            {
                                // Every setting that reached Acquiring ends with exactly one
                                // Success or Failure, including on cancel.
                                this._RaiseCallback(setting2, snapped ? BackgroundCorrectionAcquisitionState.Success : BackgroundCorrectionAcquisitionState.Failure);
                            }
                            // step counts only finished settings: with three settings, finishing
                            // the second reports 2 of 3.
                            if (ProgressStatusService.ProgressContinue(progress, ++step, @operator) == ProgressOperationState.Canceled)
                            {
                                break;
                            }
                        }
                    }
                    finally
                    {
                        // Runs on normal end, on cancel and on exception, so the progress display
                        // is closed and the camera state is put back.
                        ProgressStatusService.ProgressComplete(progress);
                        _RestoreFromBackgroundCorrection(illumToRestore, exposureToRestore, roiToRestore);
                    }
                    // This runs outside the finally block, so an exception in the loop skips the
                    // Idle callbacks.
                    foreach (IlluminationSetting setting3 in settings)
                    {
                        this._RaiseCallback(setting3, BackgroundCorrectionAcquisitionState.Idle);
                    }
                    this._RaiseCallback(null, BackgroundCorrectionAcquisitionState.Idle);
                }
            }
        }

        /// <summary>
        /// Clears the in-progress flag and the per-run fields, so no callback from this run can
        /// fire after completion.
        /// </summary>
        private void _HandleBackgroundCorrectionJobCompleted(object sender, RunWorkerCompletedEventArgs e)
        {
            this._SetBackgroundCorrectionInProgress(false);
            this._backgroundIlluminationSetting = null;
            this._backgroundCorrectionCallback = null;
        }

        /// <summary>
        /// When CanCollectBackgrounds is not modifiable, the call does nothing and the callback is
        /// never stored or invoked.
        /// </summary>
        private void _RunBackgroundCorrection(IlluminationSetting backgroundIlluminationSetting, IEnumerable<IlluminationSetting> illuminationSettings, CollectBackgroundsCallback callback)
        {
            if (this.CanCollectBackgrounds.GetIsModifiable())
            {
                this._backgroundIlluminationSetting = backgroundIlluminationSetting;
                this._backgroundCorrectionCallback = callback;
                this._backgroundCorrectionJob.BeginJob(new Action<object, DoWorkEventArgs>(this._HandleBackgroundCorrectionJobStarted), new Action<object, RunWorkerCompletedEventArgs>(this._HandleBackgroundCorrectionJobCompleted), illuminationSettings);
            }
        }

        public void CollectBackgrounds(IlluminationSetting backgroundIlluminationSetting, IEnumerable<IlluminationSetting> illuminationSettings, CollectBackgroundsCallback callback)
        {
            this._RunBackgroundCorrection(backgroundIlluminationSetting, illuminationSettings, callback);
        }

        /// <summary>
        /// Short-circuiting rejects a null or empty path, or a missing file, before any camera
        /// parameter is checked.
        /// </summary>
        public bool CanLoadCalibrationFile(string filePath)
        {
            return (!string.IsNullOrEmpty(filePath) && File.Exists(filePath) && (_IsCameraParameterAvailable(CameraParameter.ZallevelDSD_CalibrationFilePath) && _IsCameraParameterAvailable(VInputOption.DSD_TRIGGER_FILE_IMPORT.ToString())));
        }

        /// <summary>
        /// Only records the path; nothing is loaded until a device configuration change or an
        /// explicit load.
        /// </summary>
        public void SetLastCalibrationFile(string path)
        {
            this._lastCalibrationFile = path;
        }

        /// <summary>
        /// Static because it depends only on the loaded camera's parameters, not on instance state.
        /// </summary>
        public static bool CanSaveCalibrationFile
        {
            get
            {
                return (_IsCameraParameterAvailable(CameraParameter.ZallevelDSD_CalibrationFilePath) && _IsCameraParameterAvailable(VInputOption.DSD_TRIGGER_FILE_EXPORT.ToString()));
            }
        }

        /// <summary>
        /// Both the file name parameter and the save trigger must be available;
        /// CanCollectBackgrounds also depends on this.
        /// </summary>
        public bool CanSaveBackgroundFile
        {
            get
            {
                return (_IsCameraParameterAvailable(CameraParameter.CAMERA_PARAM_DISPLAY_BKGND_PROCESSED_FILENAME) && _IsCameraParameterAvailable(VInputOption.SAVE_PROCESSED_BACKGROUND_FILE.ToString()));
            }
        }

        /// <summary>
        /// The file name is written before the save trigger; the call is a silent no-op when saving
        /// is unsupported.
        /// </summary>
        public void SaveBackgroundFile(string filePath)
        {
            if (CanSaveBackgroundFile)
            {
                CollectionParameter<AcquisitionClientParameter> cameraParameterCollection = AcquisitionManager.Manager.GetCameraParameterCollection();
                cameraParameterCollection[CameraParameter.CAMERA_PARAM_DISPLAY_BKGND_PROCESSED_FILENAME.ToString()].Value = filePath;
                cameraParameterCollection[VInputOption.SAVE_PROCESSED_BACKGROUND_FILE.ToString()].Value = true;
            }
        }

        public StateAccessParameter IsAvailableNow { get; private set; }

        public StateAccessParameter CanCalibrateNow { get; private set; }

        public ValueParameter<CalibrationState> CurrentCalibrationState { get; private set; }

        public StateAccessParameter CanCollectBackgrounds { get; private set; }

        public ValueParameter<bool> IsInChangeFilterMode { get; private set; }

        /// <summary>
        /// Null until a successful calibration sets the current time or a successful load sets the
        /// file's last write time.
        /// </summary>
        public DateTime? CurrentCalibrationTime { get; private set; }

        public DynamicEnumParameter ZallevelDsdFilterSet { get; private set; }

        /// <summary>
        /// Reads 0 when the device or parameter is missing. The setter skips the position names
        /// refresh when the device is not loaded.
        /// </summary>
        private static int _DsdFilterSetIndex
        {
            get
            {
                int index = 0;
                IDeviceParameter parameter = _GetDeviceParameter(_DsdDevice, DeviceParameterId.ZallevelDSD_FilterSet.ToString());
                if (parameter != null)
                {
                    // The cast unboxes the device value, so it must be stored as an int.
                    index = (int)parameter.GetValueAsObject();
                }
                return index;
            }
            // After the write, the DSD device's position parameter, if the acquisition manager has
            // one, rebuilds its enum names.
            set
            {
                IDeviceParameter parameter = _GetDeviceParameter(_DsdDevice, DeviceParameterId.ZallevelDSD_FilterSet.ToString());
                if (parameter != null)
                {
                    parameter.SetValueAsObject(value);
                }
                IDevice device = _DsdDevice;
                AcquisitionEnumParameter parameter2 = (device != null) ? AcquisitionManager.Manager.TryGetDeviceParameter(device.Name, "position") as AcquisitionEnumParameter : null;
                if (parameter2 != null)
                {
                    parameter2.UpdateEnumNames();
                }
            }
        }

        /// <summary>
        /// Falls back to a single undefined-filter-set entry when the device or its names are
        /// missing, so the enum parameter never gets an empty list.
        /// </summary>
        private static ICollection<string> _DsdFilterSetNames
        {
            get
            {
                IList<string> list = new List<string>();
                PeripheralDeviceEnumParameter parameter = _GetDeviceParameter(_DsdDevice, DeviceParameterId.ZallevelDSD_FilterSet.ToString()) as PeripheralDeviceEnumParameter;
                if (parameter != null)
                {
                    list = parameter.EnumNames;
                }
                if (list.Count == 0)
                {
                    list.Add(UserStrings.ZallevelDsdFilterSetsUndefined);
                }
                return list;
            }
        }

    }
}
