/*
 * Sits between the UI and the hardware layer. Initialize wires HardwareManager, CameraDevice and
 * DeviceQueueManager events, builds the setting collections and position holders, and creates the
 * helper subsystems; Shutdown undoes this and needs a prior Initialize. OpenHardwareProfile loads
 * the installed devices, rebuilds the stage motor lists and rebinds the holders, while
 * CloseHardwareProfile resets selections and drops the per-device caches. Client-parameter
 * collections for devices and the active camera are built lazily, cached and refreshed by hardware
 * events, and stage offsets live in one static dictionary. CODE_ANALYSIS keeps the SuppressMessage
 * attributes, which compile only when it is defined.
 */
#define CODE_ANALYSIS

using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.IO;
using System.Linq;
using System.Xml.Linq;
using BelleRo.ErrorHandling;
using BelleRo.FileEngine;
using BelleRo.Globals;
using BelleRo.Hardware;
using BelleRo.StatusOutput;
using BelleRo.Utilities;
using BelleRo.Utilities.BaseTypes;
using BelleRo.Utilities.Core;
using BelleRo.Utilities.Image;
using BelleRo.Utilities.Image.Arithmetic;
using BelleRo.Utilities.Parameters;
using AppContext = BelleRo.Utilities.BaseTypes.AppContext;

namespace BelleRo.Acquisition
{
    /// <summary>
    /// The AcquisitionManager is the central control point for hardware inside the scope. 
    /// 
    /// It is also known as the camera device controller.
    /// 
    /// - Singleton pattern: There is only ever a single instance of this creatable and it is always
    /// obtained as the AcquisitionManager.Manager
    /// </summary>
    public class AcquisitionManager
    {
        #region Constants

        /// <summary>
        /// Given to the NotificationHelper below, which reports notifications 1002, 1003 and 1005
        /// from OpenHardwareProfile and from the camera dialog callback.
        /// </summary>
        private const string _ResourceFacilityName = "AcquisitionLogic"; // This must match what's in the RC file.

        /// <summary>
        /// Parameter name reported by the ArgumentNullException that SetActiveCamera throws for a
        /// null camera name.
        /// </summary>
        private const string _Name = "name";

        #endregion

        #region Properties

        /// <summary>
        /// The three setting collections are created by _ConfigureParameterLists during Initialize
        /// and set back to null by _CleanupParameterLists during Shutdown, so they are null before
        /// the first Initialize and after Shutdown.
        /// </summary>
        public HardwareSettingCollection HardwareSettingCollection { get; private set; }
        public IlluminationSettingCollection IlluminationSettingCollection { get; private set; }
        public MagnificationSettingCollection MagnificationSettingCollection { get; private set; }
        /// <summary>
        /// Static, so it is shared by every caller and replaced with a new instance on each
        /// Initialize; its GetDeviceOffset delegate is pointed at _GetStageDeviceOffset right after
        /// creation.
        /// </summary>
        public static StageSettings StageSettings { get; private set; }
        /// <summary>
        /// Static like StageSettings; created late in Initialize and shut down in Shutdown.
        /// </summary>
        public static MouseWheelControlDeviceSettings MouseWheelControlDeviceSettings { get; private set; }
        /// <summary>
        /// Queried for live and protocol state by SelectCurrentChannel, the import methods and the
        /// camera dialog callback, so it must exist before any of them run.
        /// </summary>
        public AcquisitionStatusMonitor AcquisitionStatusMonitor { get; private set; }
        /// <summary>
        /// Built in Initialize with _WritePixelData as its pixel writer; it also stores and recalls
        /// device parameter information across profile close and open.
        /// </summary>
        public ProtocolManager ProtocolManager { get; private set; }
        public AcquisitionSnap AcquisitionSnap { get; private set; }
        public Live Live { get; private set; }

        #region Available Active Cameras

        /// <summary>
        /// This property retrieves the active camera's name.
        /// </summary>
        public string ActiveCameraName
        {
            // Returns whatever name HardwareManager reports, which equals NoActiveCamera when
            // nothing is loaded rather than being null.
            get { return HardwareManager.ActiveCameraName; }
        }

        /// <summary>
        /// Mirrors the shared shutter state in IlluminationSetting.IsShutterOpen;
        /// _HandleAreActiveShuttersOpenChanged pushes user changes to the hardware and
        /// _HandleShutterStateChanged pulls hardware changes back, each only acting when the two
        /// values differ so they do not echo each other.
        /// </summary>
        public ValueParameter<bool> AreActiveShuttersOpen { get; private set; }

        /// <summary>
        /// Sentinel name compared by string value against HardwareManager.ActiveCameraName across
        /// this class to detect that no camera is loaded.
        /// </summary>
        public static string NoActiveCamera
        {
            get { return "No Camera"; }
        }

        /// <summary>
        /// Replaces the active camera: the current one is unloaded first, which also clears the
        /// cached camera parameter collection, and then the named camera is loaded on the given
        /// channel.
        /// </summary>
        public void SetActiveCamera(string name, int channelIndex)
        {
            if (name == null)
            {
                throw new ArgumentNullException(_Name, "Camera name cannot be null");
            }

            // Unloading before loading means a failed load leaves no camera active rather than the
            // previous one.
            UnloadActiveCamera();
            _LoadCamera(name, channelIndex);
        }

        /// <summary>
        /// The driver name is what looks like a file name and is compiled into the dll's. The camera name is
        /// presented to the user as a readable string and comes from a configuration file.
        /// </summary>
        public static string GetCameraNameFromDriver(string driverName)
        {
            return HardwareManager.GetCameraNameFromDriver(driverName);
        }

        /// <summary>
        /// Loads through HardwareManager and records the channel it returns. Only
        /// HardwareFailureException and ArgumentException are handled; each is reported, the
        /// partial load is unloaded and an AcquisitionFailureException carrying the original is
        /// thrown.
        /// </summary>
        private void _LoadCamera(string name, int channelIndex)
        {
            try
            {
                // SelectedCameraChannel takes the channel HardwareManager actually selected, which
                // is the value later compared in SelectCurrentChannel.
                SelectedCameraChannel = HardwareManager.SetActiveCameraByName(name, channelIndex);
            }
            catch (HardwareFailureException x)
            {
                ExceptionReporter.Reporter.HandleException(x, ExceptionStatus.Error);
                // Unloading here clears any camera state left half set up by the failed load
                // before the wrapped exception leaves.
                UnloadActiveCamera();
                throw new AcquisitionFailureException("Failed to load active camera: " + name, x);
            }
            catch (ArgumentException x)
            {
                ExceptionReporter.Reporter.HandleException(x, ExceptionStatus.Error);
                UnloadActiveCamera();
                throw new AcquisitionFailureException("Failed to load active camera: " + name, x);
            }
        }

        /// <summary>
        /// Configuring the active camera permits the user to manually manipulate a number of camera's parameters.
        /// These can be programmatically manipulated by using the GetCameraParameterCollection
        /// followed by a call to ClientParameter.SetValue()
        /// </summary>
        public void ConfigureActiveCamera()
        {
            // Needs a loaded camera; with none this throws before the UI drop-files state is
            // touched.
            if (HardwareManager.ActiveCamera == null)
            {
                throw new AcquisitionFailureException("No active camera to configure.");
            }

            try
            {
                // Dropping files is disabled only while the camera configuration runs; the finally
                // block re-enables it even when configuration throws, but the cache rebuild below
                // then does not run.
                GlobalEvents.PublishUI<UiAllowDropFiles, bool>(false);
                HardwareManager.ConfigureActiveCamera();
            }
            finally
            {
                GlobalEvents.PublishUI<UiAllowDropFiles, bool>(true);
            }

            // invalidate all the local copies of the camera's parameters
            _ClearCameraParameterCollection();

            // The channel is read back from the camera after configuration rather than kept from
            // before, so SelectedCameraChannel matches the device.
            SelectedCameraChannel = HardwareManager.ActiveCamera.Channel;

            // reacquire the camera parameter collection
            GetCameraParameterCollection();

            // Refreshes the ProtocolManager's camera link before ActiveCameraChanged fires, so
            // subscribers see a consistent state.
            ProtocolManager.RefreshCameraConnection();

            // Raising ActiveCameraChanged also runs _HandleManagerActiveCameraChanged, which
            // reconnects the black-level holder to the reconfigured camera.
            _RaiseActiveCameraChanged(new EventArgs());
        }

        /// <summary>
        /// GetDeviceParameterCollection builds and caches a collection for every loaded device as a
        /// side effect; devices without a PollingAllowed parameter are skipped, and the global
        /// queue polling flag is set afterwards regardless of how many devices matched.
        /// </summary>
        internal void SetPollingAllowable(bool allowed)
        {
            foreach (var deviceParameters in GetAllDeviceNames()
                .Select(GetDeviceParameterCollection)
                .Where(deviceParameters => deviceParameters.ContainsId("PollingAllowed")))
            {
                deviceParameters["PollingAllowed"].Value = allowed;
            }

            DeviceQueueManager.IsPollingEnabled = allowed;
        }

        /// <summary>
        /// Switching to the channel already in use does nothing. Expects a loaded camera, since
        /// ActiveCamera is read without a check.
        /// </summary>
        public void SelectCurrentChannel(int index)
        {
            if (HardwareManager.ActiveCamera.Channel != index)
            {
                // Live state is captured before stopping, so live mode is restarted at the end
                // only if it was running when the call began.
                var isLive = Manager.AcquisitionStatusMonitor.IsInLiveMode;
                if (isLive)
                {
                    Live.StopLive();
                    // Waits for queued device work to drain after stopping live, bounded by the
                    // shared device timeout; the result is not checked and the switch goes ahead
                    // either way.
                    DeviceQueueManager.WaitForQueueIdle(AcquisitionTimeoutConstant.WaitForDevicesTimeoutInMilliseconds);
                }

                HardwareManager.ActiveCamera.Channel = index;

                // The cached camera parameters belong to the old channel, so they are dropped and
                // rebuilt from the camera after the switch.
                _ClearCameraParameterCollection();

                SelectedCameraChannel = HardwareManager.ActiveCamera.Channel;

                GetCameraParameterCollection();

                // Same refresh and notification sequence as ConfigureActiveCamera, keeping
                // protocol and UI consumers in step with the new channel.
                ProtocolManager.RefreshCameraConnection();

                _RaiseActiveCameraChanged(new EventArgs());

                if (isLive)
                {
                    Live.StartLive();
                }
            }
        }

        /// <summary>
        /// Releases the active camera. 
        /// This keeps the camera alive but allows for the 
        /// camera to be configured in the user interface.
        /// </summary>
        public void UnloadActiveCamera()
        {
            // Does nothing when no camera is loaded. Otherwise the black-level holder is
            // disconnected before the camera goes away so it does not stay bound to a parameter of
            // the unloaded camera.
            var activeCameraName = HardwareManager.ActiveCameraName;
            if (activeCameraName != NoActiveCamera)
            {
                ZallevelProcessingBlackLevel.DisconnectClientParameter();

                HardwareManager.UnloadCamera();

                // invalidate all the local copies of the camera's parameters
                _ClearCameraParameterCollection();
            }
        }

        /// <summary>
        /// Clears the collection and then drops the reference, so the next
        /// GetCameraParameterCollection call builds a fresh one.
        /// </summary>
        private void _ClearCameraParameterCollection()
        {
            if (_acquisitionCameraClientParameterSuite != null)
            {
                _acquisitionCameraClientParameterSuite.Clear();
                _acquisitionCameraClientParameterSuite = null;
            }
        }

        /// <summary>
        /// Tests the camera object, whereas most methods here test ActiveCameraName against
        /// NoActiveCamera.
        /// </summary>
        public bool IsCameraLoaded
        {
            get { return HardwareManager.ActiveCamera != null; }
        }

        #endregion // Available Active Cameras

        #endregion // Properties

        #region Fields

        /// <summary>
        /// Keyed by device name and filled lazily by GetDeviceParameterCollection and
        /// GetDeviceFunctionCollection; both dictionaries are created in Initialize and emptied in
        /// CloseHardwareProfile once the profile closes without error.
        /// </summary>
        private Dictionary<string, CollectionParameter<AcquisitionClientParameter>> _acquisitionClientParameterSuites;
        private Dictionary<string, CollectionParameter<AcquisitionClientAction>> _acquisitionClientFunctionSuites;

        /// <summary>
        /// Null means not built yet or invalidated; GetCameraParameterCollection fills it and
        /// _ClearCameraParameterCollection resets it.
        /// </summary>
        private CollectionParameter<AcquisitionClientParameter> _acquisitionCameraClientParameterSuite;

        /// <summary>
        /// Identifier given to the camera CollectionParameter when GetCameraParameterCollection
        /// builds it.
        /// </summary>
        private const string _AcquisitionCameraClientParameterSuiteId = "AcquisitionCameraClientParameterSuite";

        private static readonly IStatusLog s_log = StatusOutputManager.GetLoggerByType(typeof (AcquisitionManager));

        private static readonly NotificationHelper s_notificationHelper = new NotificationHelper(_ResourceFacilityName);

        /// <summary>
        /// Only read by the Manager getter; Enable and DisableAcquisitionSubsystem flip it without
        /// initializing or shutting anything down.
        /// </summary>
        private static bool s_isAcquisitionDisabled;

        /// <summary>
        /// Spec 025 - Notification mechanism between fluorescence and HardwareManager(_ActiveCameraChanged in HardwareManager) for camera loading notice , AcquisitionManager use this event to tell FluorescenceManager
        /// FluorescenceManager responses the notice from this event by subscribing it. 
        /// </summary>
        public static event EventHandler<EventArgs> DeviceConfigurationChanged;

        /// <summary>
        /// Static offset per stage device name. Entries are written only for devices bound to the
        /// active X, Y or Z holders, removed when one of those holders moves to another device, and
        /// cleared whenever the setting selections are reset.
        /// </summary>
        private static readonly Dictionary<string, double> s_stageDeviceOffsets = new Dictionary<string, double>();

        #endregion // Fields

        #region Construction

        public static void DisableAcquisitionSubsystem()
        {
            // Only hides the instance from Manager; an initialized instance keeps its hardware
            // state and event subscriptions.
            s_isAcquisitionDisabled = true;
        }

        public static void EnableAcquisitionSubsystem()
        {
            s_isAcquisitionDisabled = false;
        }

        /// <summary>
        /// The AcquisitionManger is a singleton which is always available unless the user manually turns off the acquisition
        /// subsystem. AcquisitionManager returns null when it has been disabled.
        /// </summary>
        public static AcquisitionManager Manager
        {
            // Callers get null while the subsystem is disabled, so every use of Manager must
            // expect that; otherwise the one shared instance is returned.
            get { return s_isAcquisitionDisabled ? null : Singleton<AcquisitionManager>.UniqueInstance; }
        }

        /// <summary>
        /// Indicates whether the subsystem has been initialized.
        /// If the subsystem has not been initialized, the subsystem
        /// must either be initialized or be put in a state that makes it unavailable for all other threads and AppDomains.
        /// </summary>
        internal bool IsInitialized { get; private set; }

        /// <summary>
        /// Initializes the subsystem and is always the first call to the subsystem that is made. If the acquisition subsystem reports a
        /// critical failure, then the acquisition subsystem is in an unknown state and may become unrecoverable.
        /// 
        /// It is best practice to wrap this call to Initialize the subsystem in an exception handler. The exception handler
        /// should check for the type of exception encountered.
        /// </summary>
        /// <exception cref="AcquisitionFailureException">Thrown if an Acquisition Subsystem failure
        /// has occurred which may put the application's acquisition subsystem into an unknown state.</exception>
        public void Initialize()
        {
            // A second Initialize throws; Shutdown clears IsInitialized, so Initialize may run
            // again after a completed Shutdown.
            if (IsInitialized)
            {
                throw new AcquisitionFailureException("Cannot initialize the acquisition subsystem manager twice");
            }

            s_log.Debug("Starting Initialize sequence");

            // Thread and image I/O services start first and Shutdown stops them last, so
            // everything between can rely on them.
            ThreadManager.Initialize();
            s_log.Debug("Calling ImageStorage.StartupSubsystem");
            ImageIO.Initialize();

            _acquisitionClientParameterSuites = new Dictionary<string, CollectionParameter<AcquisitionClientParameter>>();
            _acquisitionClientFunctionSuites = new Dictionary<string, CollectionParameter<AcquisitionClientAction>>();

            s_log.Debug("Calling HardwareManager.Initialize");
            // The manager listens to its own ActiveCameraChanged to reconnect camera-bound
            // holders, and HardwareManager's event is forwarded into it by a static handler.
            ActiveCameraChanged += _HandleManagerActiveCameraChanged;
            HardwareManager.ActiveCameraChanged += _HandleActiveCameraChanged;
            // The dialog callback is installed before HardwareManager.Initialize, so any dialog
            // raised during hardware start-up already goes through
            // _HandleCameraDisplayDialogCallback.
            HardwareManager.CameraDisplayDialog = _HandleCameraDisplayDialogCallback;
            HardwareManager.Initialize();

            // These camera events keep the cached camera client parameters in step with the
            // hardware; Shutdown removes the same set.
            CameraDevice.CameraParameterChange += _HandleCameraParameterChangeEvent;
            CameraDevice.CameraParameterAvailabilityChange += _HandleCameraParameterAvailabilityChangeEvent;
            CameraDevice.CameraParameterRangeChange += _HandleCameraParameterRangeChangeEvent;
            CameraDevice.CameraRoiChange += _HandleCameraRoiChangeEvent;
            CameraDevice.CameraDeviceFacadeParameterChange += _HandleCameraDeviceFacadeParameterChangeEvent;
            CameraDevice.CameraChannelCountChange += _HandleCameraChannelCountChangeEvent;
            DeviceQueueManager.DeviceParameterChange += _HandleDeviceParameterChangeEvent;
            // Subscribes to its own static event, which OpenHardwareProfile raises after devices
            // load so that every setting relinks to the new devices.
            DeviceConfigurationChanged += _HandleDeviceConfigurationChangeEvent;

            // Must run before the StageSettings dependencies and Frap below, which use the holders
            // and the MagnificationSettingCollection created there.
            _ConfigureParameterLists();

            StageSettings = new StageSettings();
            // StageSettings reads offsets through this delegate, sharing s_stageDeviceOffsets with
            // the magnification settings.
            StageSettings.GetDeviceOffset = _GetStageDeviceOffset;

            // Each selector change in StageSettings calls back into the matching ConnectToCorrect
            // method to rebind the Z-series, autofocus or travel-offset holder.
            ZSeriesZMotor.AddDependencyOn(StageSettings.ZSeriesZMotorSelector, _UpdateZSeriesZMotorConnection);
            AutofocusZMotor.AddDependencyOn(StageSettings.AutofocusZMotorSelector, _UpdateAutofocusZMotorConnection);
            TravelOffsetZMotor.AddDependencyOn(StageSettings.TravelOffsetZMotorSelector, _UpdateTravelOffsetZMotorConnection);

            AcquisitionStatusMonitor = new AcquisitionStatusMonitor();
            Frap = new FrapManager();
            // Frap is initialized with the magnification collection, which is why
            // _ConfigureParameterLists has to run first.
            Frap.Initialize(MagnificationSettingCollection);

            // ProtocolManager writes captured pixels through _WritePixelData.
            ProtocolManager = new ProtocolManager(_WritePixelData);

            AcquisitionStatusMonitor.Initialize();

            MouseWheelControlDeviceSettings = new MouseWheelControlDeviceSettings();

            AcquisitionSnap = new AcquisitionSnap();
            Live = new Live();

            // Set as the last step, so it is true only after every step above has returned.
            IsInitialized = true;

            s_log.Debug("Exiting Initialize sequence");
        }

        /// <summary>
        /// The ProtocolManager handler is detached while importing so selection changes made by the
        /// import are not pushed to ProtocolManager; it is reattached in finally even if the import
        /// throws.
        /// </summary>
        public void ImportIlluminationSettings(string path)
        {
            UnsubscribeIlluminationSettingForProtocolManager();

            try
            {
                // Live mode is stopped before importing; it is not restarted afterwards.
                if (AcquisitionStatusMonitor.IsInLiveMode)
                {
                    Live.StopLive();
                }

                IlluminationSettingCollection.ImportSettings(path);
            }
            finally
            {
                SubscribeIlluminationSettingForProtocolManager();
            }
        }

        /// <summary>
        /// Stops live mode before importing, as the illumination import does, but keeps no handler
        /// detached.
        /// </summary>
        public void ImportMagnificationSettings(string path)
        {
            if (AcquisitionStatusMonitor.IsInLiveMode)
            {
                Live.StopLive();
            }

            MagnificationSettingCollection.ImportSettings(path);
        }

        public void ImportHardwareSettings(string path)
        {
            if (AcquisitionStatusMonitor.IsInLiveMode)
            {
                Live.StopLive();
            }

            HardwareSettingCollection.ImportSettings(path);
        }

        /// <summary>
        /// Exports leave live mode running and write the collection as it stands.
        /// </summary>
        public void ExportIlluminationSettings(string path)
        {
            IlluminationSettingCollection.ExportSettings(path);            
        }
        
        public void ExportMagnificationSettings(string path)
        {
            MagnificationSettingCollection.ExportSettings(path);
        }

        public void ExportHardwareSettings(string path)
        {
            HardwareSettingCollection.ExportSettings(path);
        }

        public FrapManager Frap { get; private set; }

        /// <summary>
        /// Subscribed to ActiveCameraChanged in Initialize, so every camera change rebinds
        /// camera-dependent holders.
        /// </summary>
        private void _HandleManagerActiveCameraChanged(object sender, EventArgs args)
        {
            _ConnectAllCameraParameters();
        }

        /// <summary>
        /// Hardware dialogs are not shown during a running protocol: cancellation is requested,
        /// notification 1005 is raised with the title and message, and Cancel is returned as if the
        /// user chose it. Otherwise the dialog is shown with Cancel as the default result.
        /// </summary>
        private DialogResult _HandleCameraDisplayDialogCallback(string message, string title, DialogButtonType buttonType, DialogIconType iconType)
        {
            var monitor = Manager.AcquisitionStatusMonitor;

            if (monitor.IsProtocolActive)
            {
                monitor.RequestCancel();
                s_notificationHelper.Error(1005, new[] { title, message });
                return DialogResult.Cancel;
            }

            return QueryUser.DisplayDialog(message, title, buttonType, iconType, DialogResult.Cancel);
        }

        /// <summary>
        /// This write routine is used internally by the acquisition manager to record data generated by Live and AcquireSnap.
        /// </summary>
        private void _WritePixelData(string filePath, Pixels pixels, Dictionary<string, Object> metadata)
        {
            // Builds a plane buffer from the Pixels' width, height, bit depth and data and hands
            // it with the metadata to ImageIO.WritePlanePixels.
            var planeData = new PixelBufferNoDispose(pixels.Width, pixels.Height, pixels.BitDepth, pixels.PixelData);
            ImageIO.WritePlanePixels(filePath, planeData, metadata);
            GC.KeepAlive(pixels); // we know that the garbage collector can't be allowed to free the image memory because we don't finish writing synchronously
        }

        /// <summary>
        /// Only events for the active camera are handled. Binning, LiveBinning and Exposure are
        /// copied into the cached camera parameter of the same id when present; any other facade
        /// parameter id throws AcquisitionFailureException.
        /// </summary>
        private void _HandleCameraDeviceFacadeParameterChangeEvent(object sender, CameraDeviceFacadeParameterChangeEventArgs e)
        {
            if (e.CameraName.Equals(ActiveCameraName))
            {
                // May rebuild the camera collection if it was invalidated, and throws if the
                // camera has since been unloaded.
                var camParams = GetCameraParameterCollection();
                if (e.CameraDeviceFacadeParameterID.Equals("Binning"))
                {
                    if (camParams.ContainsId("Binning"))
                    {
                        camParams["Binning"].Value = e.Value;
                    }
                }
                else
                    if (e.CameraDeviceFacadeParameterID.Equals("LiveBinning"))
                    {
                        if (camParams.ContainsId("LiveBinning"))
                        {
                            camParams["LiveBinning"].Value = e.Value;
                        }
                    }
                    else
                        if (e.CameraDeviceFacadeParameterID.Equals("Exposure"))
                        {
                            if (camParams.ContainsId("Exposure"))
                            {
                                camParams["Exposure"].Value = e.Value;
                            }
                        }
                        else
                        {
                            throw new AcquisitionFailureException("Invalid CameraDeviceFacadeParameterChangeEventArgs");
                        }
            }
        }

        /// <summary>
        /// Forwards the hardware notice to the static CameraChannelCountChanged event, with null as
        /// sender.
        /// </summary>
        private void _HandleCameraChannelCountChangeEvent(object sender, CameraChannelCountChangeEventArgs e)
        {
            _RaiseCameraChannelCountChanged(new EventArgs());
        }

        /// <summary>
        /// Runs after each OpenHardwareProfile through DeviceConfigurationChanged, relinking every
        /// hardware, illumination and magnification setting to the devices now loaded.
        /// </summary>
        private void _HandleDeviceConfigurationChangeEvent(object sender, EventArgs e)
        {
            foreach (var setting in HardwareSettingCollection)
                setting.RelinkSettingToDevices();
            foreach (var setting in IlluminationSettingCollection)
                setting.RelinkSettingToDevices();
            foreach (var setting in MagnificationSettingCollection)
                setting.RelinkSettingToDevices();
        }

        /// <summary>
        /// Static so HardwareManager can hold it; the IsInitialized check drops camera changes
        /// raised while Initialize is still running, since HardwareManager.Initialize runs before
        /// IsInitialized is set.
        /// </summary>
        private static void _HandleActiveCameraChanged(object sender, EventArgs e)
        {
            s_log.Debug("AcquisitionManager._HandleActiveCameraChanged called");
            if (Manager.IsInitialized)
            {
                _RaiseActiveCameraChanged(new EventArgs());
            }
        }

        #region Initialization/Uninitialization

        /// <summary>
        /// Shuts down the subsystem so that another instance may be created.
        /// This guarantees that only a single instance of the subsystem will ever
        /// be initialized at a single time.
        /// 
        /// This call must be paired with the Initialize call when using this class.
        /// 
        /// Note that exceptions thrown at the time of shutdown are logged to 
        /// the log file. If an exception is thrown during shutdown the subsystem 
        /// may or may not be left in a recoverable state.
        /// </summary>
        public void Shutdown()
        {
            // Shutdown without a completed Initialize throws, matching the guard in Initialize.
            if (!IsInitialized)
            {
                throw new AcquisitionFailureException("Cannot shutdown the acquisition subsystem manager when it hasn't been initialized");
            }

            // The hardware profile closes before the subsystems are shut down. CloseHardwareProfile
            // still uses ProtocolManager and the setting collections, and the collections are
            // released only later in _CleanupParameterLists.
            CloseHardwareProfile();

            // Subsystems stop only after the profile is closed, because CloseHardwareProfile still
            // calls into ProtocolManager.
            Frap.Shutdown();
            ProtocolManager.Shutdown();
            AcquisitionStatusMonitor.Shutdown();
            StageSettings.Shutdown();
            MouseWheelControlDeviceSettings.Shutdown();

            // The camera is unloaded while the camera event handlers are still attached, and they
            // are removed just below.
            UnloadActiveCamera();

            DeviceQueueManager.DeviceParameterChange -= _HandleDeviceParameterChangeEvent;
            CameraDevice.CameraParameterChange -= _HandleCameraParameterChangeEvent;
            CameraDevice.CameraParameterAvailabilityChange -= _HandleCameraParameterAvailabilityChangeEvent;
            CameraDevice.CameraParameterRangeChange -= _HandleCameraParameterRangeChangeEvent;
            CameraDevice.CameraRoiChange -= _HandleCameraRoiChangeEvent;
            CameraDevice.CameraDeviceFacadeParameterChange -= _HandleCameraDeviceFacadeParameterChangeEvent;
            CameraDevice.CameraChannelCountChange -= _HandleCameraChannelCountChangeEvent;
            DeviceConfigurationChanged -= _HandleDeviceConfigurationChangeEvent;

            // Removes the offset-cleanup handlers that _ConfigureParameterLists attached to the X,
            // Y and Z holders.
            ActiveXPosition.ClientParameterConnectionChanged -= _HandleActiveXClientParameterChanged;
            ActiveYPosition.ClientParameterConnectionChanged -= _HandleActiveYClientParameterChanged;
            ActiveZPosition.ClientParameterConnectionChanged -= _HandleActiveZClientParameterChanged;

            // Releases the setting collections only now, after CloseHardwareProfile has finished
            // using them.
            _CleanupParameterLists();

            // HardwareManager is shut down after this class's handlers are detached from the
            // camera and queue events; the dialog callback and camera-change link are removed
            // afterwards.
            HardwareManager.Shutdown();
            HardwareManager.CameraDisplayDialog = null;
            HardwareManager.ActiveCameraChanged -= _HandleActiveCameraChanged;
            ActiveCameraChanged -= _HandleManagerActiveCameraChanged;

            ImageIO.Shutdown();
            ThreadManager.Shutdown();
            
            // Clearing the flag lets a later Initialize run again on the same instance.
            IsInitialized = false;
        }

        /// <summary>
        /// Copies the delegate to a local before the null check so a handler removed between the
        /// check and the call cannot cause a null invocation; the sender is null because the event
        /// is static.
        /// </summary>
        private static void _RaiseDeviceConfigurationChanged(EventArgs e)
        {
            EventHandler<EventArgs> handler = DeviceConfigurationChanged;
            if (handler != null)
            {
                handler(null, e);
            }
        }

        /// <summary>
        /// Raised, with a null sender, whenever CameraDevice reports a change in the number of
        /// camera channels.
        /// </summary>
        public static event EventHandler<EventArgs> CameraChannelCountChanged;

        private static void _RaiseCameraChannelCountChanged(EventArgs e)
        {
            EventHandler<EventArgs> handler = CameraChannelCountChanged;
            if (handler != null)
            {
                handler(null, e);
            }
        }

        /// <summary>
        /// Closes any open profile first, then loads every installed device with the queue
        /// suspended; a device that fails to load is reported as warning 1003 and skipped. Hardware
        /// or acquisition failures in the rest of the sequence are reported as fatal notification
        /// 1002 and not rethrown, so callers get no exception.
        /// </summary>
        public void OpenHardwareProfile()
        {
            try
            {
                if (HardwareManager.IsHardwareProfileOpen)
                {
                    CloseHardwareProfile();
                }

                HardwareManager.OpenHardwareProfile();
                // The queue stays suspended while devices load, and the parameter notification
                // list is refreshed before it resumes so notifications cover the newly loaded
                // devices.
                DeviceQueueManager.SuspendDeviceQueue();

                foreach (var device in HardwareManager.InstalledDevices)
                {
                    try
                    {
                        HardwareManager.LoadDevice(device.Category, device.Name);
                    }
                    catch (HardwareFailureException x)
                    {
                        ExceptionReporter.Reporter.HandleException(x, ExceptionStatus.Warn);
                        s_notificationHelper.Error(1003, new[] { device.Name, x.ToString() });
                    }
                }

                DeviceQueueManager.RefreshParameterNotificationList();
                
                DeviceQueueManager.ResumeDeviceQueue();

                // Current stage selections are stored before the motor lists are cleared so
                // RecallAllSelections can restore them once the lists are rebuilt.
                StageSettings.StoreAllSelectedSelections(); 
                StageSettings.ClearAllSettings();

                // Stage lists are filled from loaded devices only, so a device that failed to load
                // above never appears as a motor choice; devices of other usages are ignored here.
                foreach (var device in HardwareManager.LoadedDevices)
                {
                    switch (device.Usage)
                    {
                        case DeviceUsage.StageX:
                            StageSettings.AddDeviceXToXMotorCollection(device.Name);
                            break;
                        case DeviceUsage.StageY:
                            StageSettings.AddDeviceYToYMotorCollection(device.Name);
                            break;
                        case DeviceUsage.ZMotor:
                            // A Z motor is offered for both the Z1 and Z2 roles.
                            StageSettings.AddDeviceZToZ1AndZ2MotorCollection(device.Name);
                            break;
                    }
                }

                // Recalls the parameter information that CloseHardwareProfile stored, before
                // holders are reconnected.
                ProtocolManager.RecallDeviceParameterInformation();
                StageSettings.RecallAllSelections();               
                // Holders are bound after selections are recalled, so they connect to the recalled
                // devices rather than defaults.
                _ConnectAllDevicePositions();                               

                StageSettings.UpdateModifiableState();
                Frap.DetectFrapDevice();

                // Origins are rebuilt after the position holders are connected, since offsets are
                // looked up only for connected X, Y and Z devices.
                StageSettings.RebuildAndRestoreOriginsForLoadedDevices();

                // Triggers _HandleDeviceConfigurationChangeEvent and any other subscriber once the
                // full device set is in place.
                _RaiseDeviceConfigurationChanged(new EventArgs());
            }
            catch (HardwareFailureException x)
            {
                ExceptionReporter.Reporter.HandleException(x, ExceptionStatus.Fatal);
                s_notificationHelper.Error(1002, new[] { x.ToString() });
            }
            catch (AcquisitionFailureException x)
            {
                ExceptionReporter.Reporter.HandleException(x, ExceptionStatus.Fatal);
                s_notificationHelper.Error(1002, new[] { x.ToString() });
            }
        }

        #region Connections

        /// <summary>
        /// The black-level holder is the only camera-bound holder, so this is all a camera change
        /// needs to reconnect.
        /// </summary>
        private void _ConnectAllCameraParameters()
        {
            _ConnectToZallevelProcessingBlackLevel();
        }

        /// <summary>
        /// X, Y, Z1 and Z2 are bound first because the Z-series, autofocus and travel-offset
        /// methods read whether the Z1 and Z2 holders are connected.
        /// </summary>
        private void _ConnectAllDevicePositions()
        {
            ConnectToCorrectXPosition();
            ConnectToCorrectYPosition();
            ConnectToCorrectZ1Position();
            ConnectToCorrectZ2Position();
            ConnectToCorrectZSeriesZMotor();
            ConnectToCorrectAutofocusZMotor();
            ConnectToCorrectTravelOffsetZMotor();
        }

        /// <summary>
        /// Rebinds camera and device holders together, for callers outside the camera-change and
        /// profile-open paths.
        /// </summary>
        public void ConnectAllPositions()
        {
            _ConnectAllCameraParameters();
            _ConnectAllDevicePositions();
        }

        /// <summary>
        /// True when the Z-series holder is bound to the same client parameter as the Z1 holder.
        /// </summary>
        internal bool IsZSeriesZ1MotorUsed()
        {
            return ActiveZPosition.ClientParameter == ZSeriesZMotor.ClientParameter;
        }

        internal bool IsZSeriesZ2MotorUsed()
        {
            return ActiveZ2Position.ClientParameter == ZSeriesZMotor.ClientParameter;
        }

        #endregion

        #region Illumination Setting related

        /// <summary>
        /// Paired with UnsubscribeIlluminationSettingForProtocolManager around bulk changes;
        /// subscribing twice without unsubscribing would call ProtocolManager twice per selection.
        /// </summary>
        internal void SubscribeIlluminationSettingForProtocolManager()
        {
            IlluminationSettingCollection.SelectedParameterChanged += _HandleSelectedIlluminationSettingForProtocolManagerChangedEvent;
        }

        internal void UnsubscribeIlluminationSettingForProtocolManager()
        {
            IlluminationSettingCollection.SelectedParameterChanged -= _HandleSelectedIlluminationSettingForProtocolManagerChangedEvent;
        }

        #endregion

        /// <summary>
        /// Resets the selections, which closes shutters and selects the none settings, waits up to
        /// 5000 ms for device work, stores protocol device information and unbinds the stage and
        /// motor holders. Only a HardwareFailureException from closing the profile is caught; it is
        /// reported and rethrown as AcquisitionFailureException, and the caches are then left as
        /// they were.
        /// </summary>
        public void CloseHardwareProfile()
        {
            _ResetSettingCollectionsSelectedParameter();

            // The wait result is not checked, so closing continues after the 5000 ms timeout even
            // if devices are still moving.
            WaitForDeviceMovementsCompletion(5000);

            // Stored before the holders are disconnected so OpenHardwareProfile can recall it into
            // the next profile.
            ProtocolManager.StoreDeviceParameterInformation();
            ActiveXPosition.DisconnectClientParameter();
            ActiveYPosition.DisconnectClientParameter();
            ActiveZPosition.DisconnectClientParameter();
            ActiveZ2Position.DisconnectClientParameter();
            ZSeriesZMotor.DisconnectClientParameter();
            TravelOffsetZMotor.DisconnectClientParameter();
            AutofocusZMotor.DisconnectClientParameter();

            try
            {
                HardwareManager.CloseHardwareProfile();
                // The per-device caches are emptied only after the profile closes without error.
                _acquisitionClientParameterSuites.Clear();
                _acquisitionClientFunctionSuites.Clear();
            }
            catch (HardwareFailureException x)
            {
                ExceptionReporter.Reporter.HandleException(x, ExceptionStatus.Error);
                throw new AcquisitionFailureException("Failure while closing hardware profile", x);
            }
        }

        /// <summary>
        /// Closes the profile, runs the system device installer with file dropping disabled, then
        /// reopens the profile. CloseHardwareProfile already converts its hardware failures and
        /// OpenHardwareProfile reports its own, so this handler mainly wraps failures from the
        /// install step.
        /// </summary>
        public void InstallSystemDevices()
        {
            try
            {
                CloseHardwareProfile();

                GlobalEvents.PublishUI<UiAllowDropFiles, bool>(false);
                HardwareManager.InstallSystemDevices();
                OpenHardwareProfile();
            }
            catch (HardwareFailureException x)
            {
                ExceptionReporter.Reporter.HandleException(x, ExceptionStatus.Error);
                throw new AcquisitionFailureException("Failure while configuring system devices", x);
            }
            finally
            {
                GlobalEvents.PublishUI<UiAllowDropFiles, bool>(true);
            }
        }

        /// <summary>
        /// Same close, configure and reopen sequence as InstallSystemDevices, for the user device
        /// configuration.
        /// </summary>
        public void ConfigureDevices()
        {
            try
            {
                CloseHardwareProfile();

                GlobalEvents.PublishUI<UiAllowDropFiles, bool>(false);
                HardwareManager.ConfigureUserDevices();
                OpenHardwareProfile();
            }
            catch (HardwareFailureException x)
            {
                ExceptionReporter.Reporter.HandleException(x, ExceptionStatus.Error);
                throw new AcquisitionFailureException("Failure while configuring user devices", x);
            }
            finally
            {
                GlobalEvents.PublishUI<UiAllowDropFiles, bool>(true);
            }
        }

        /// <summary>
        /// These path properties only forward to HardwareManager; nothing is cached here.
        /// </summary>
        public static string MasterHardwareProfilePath
        {
            get { return HardwareManager.MasterHardwareProfilePath; }
            set { HardwareManager.MasterHardwareProfilePath = value; }
        }

        public static string UserHardwareProfilePath
        {
            get { return HardwareManager.UserHardwareProfilePath; }
            set { HardwareManager.UserHardwareProfilePath = value; }
        }

        public static string CameraConfigurationFolderPath
        {
            get { return HardwareManager.CameraConfigurationFolderPath; }
            set { HardwareManager.CameraConfigurationFolderPath = value; }
        }

        /// <summary>
        /// Forwards the profile name to HardwareManager; nothing is stored in this class.
        /// </summary>
        internal static void SetUserUserProfileName(string name)
        {
            HardwareManager.UserProfileName = name;
        }

        #endregion

        #endregion

        #region Roi related
        /// <summary>
        /// Roi is always defined on the full chip space.
        /// You can get roi from the CameraDevice, and the roi you can get from CameraDevice is on the
        /// full chip space.
        /// If binning value > 1,Roi you can get/set from PLatform.Camera is transformed on the  
        /// full chip space size which equals to full chip size/binning value.
        /// </summary>
        /// <param name="cameraName"></param>
        /// <param name="roi"></param>
        private void _UpdateRoiParameterValues(string cameraName, Rectangle roi)
        {
            // With no camera nothing is written. Only ROI ids the camera exposes are updated, so a
            // camera lacking RoiWidth keeps its previous width value in the cache. Also called
            // from the hardware ROI-change event.
            if (cameraName != NoActiveCamera)
            {
                var cameraParameters = GetCameraParameterCollection();

                if (cameraParameters.ContainsId("RoiX"))
                {
                    cameraParameters["RoiX"].Value = roi.X;
                }

                if (cameraParameters.ContainsId("RoiY"))
                {
                    cameraParameters["RoiY"].Value = roi.Y;
                }

                if (cameraParameters.ContainsId("RoiWidth"))
                {
                    cameraParameters["RoiWidth"].Value = roi.Width;
                }

                if (cameraParameters.ContainsId("RoiHeight"))
                {
                    cameraParameters["RoiHeight"].Value = roi.Height;
                }
            }
        }

        /// <summary>
        /// Returns null with no camera. Any ROI id the camera lacks keeps the default below, so a
        /// camera exposing only RoiWidth and RoiHeight yields an origin of 0,0.
        /// </summary>
        internal Rectangle CameraRoi
        {
            get
            {
                var cameraName = HardwareManager.ActiveCameraName;
                if (cameraName != NoActiveCamera)
                {
                    var roi = new Rectangle(0, 0, 1, 1); // default Roi

                    var cameraParameters = GetCameraParameterCollection();

                    if (cameraParameters.ContainsId("RoiX"))
                    {
                        // The stored value is cast to int, so it must already hold an int or the
                        // cast throws InvalidCastException.
                        roi.X = (int)cameraParameters["RoiX"].Value;
                    }

                    if (cameraParameters.ContainsId("RoiY"))
                    {
                        roi.Y = (int)cameraParameters["RoiY"].Value;
                    }

                    if (cameraParameters.ContainsId("RoiWidth"))
                    {
                        roi.Width = (int)cameraParameters["RoiWidth"].Value;
                    }

                    if (cameraParameters.ContainsId("RoiHeight"))
                    {
                        roi.Height = (int)cameraParameters["RoiHeight"].Value;
                    }

                    return roi;
                }
                else
                {
                    return null;
                }
            }
        }

        /// <summary>
        /// Needs both MaxPixelWidth and MaxPixelHeight; without either, or without a camera,
        /// nothing happens. For a 2048 x 2048 chip the ROI becomes 0, 0, 2048, 2048.
        /// </summary>
        public void RoiToFullChip()
        {
            var cameraname = HardwareManager.ActiveCameraName;
            if (cameraname != NoActiveCamera)
            {
                var cameraParameters = GetCameraParameterCollection();

                if (cameraParameters.ContainsId("MaxPixelWidth") &&
                    cameraParameters.ContainsId("MaxPixelHeight"))
                {
                    var maxX = (int)cameraParameters["MaxPixelWidth"].Value;
                    var maxY = (int)cameraParameters["MaxPixelHeight"].Value;

                    var roi = new Rectangle(0, 0, maxX, maxY);

                    // The cached parameters are updated before the ROI is queued for the device.
                    _UpdateRoiParameterValues(cameraname, roi);

                    DeviceQueueManager.PushSetRoi(roi);
                }
            }
        }

        /// <summary>
        /// Sets Roi to  the center region of the camera(i.e.,half size of the
        /// full chip). 
        /// The Roi x,y,width and height are added by the description of RoiX/ RoiY/ RoiWidth/ RoiWidth,
        /// refert to each camera sepc.
        /// </summary>
        internal void RoiToCenterQuad()
        {
            var cameraName = HardwareManager.ActiveCameraName;

            if (cameraName != NoActiveCamera)
            {
                var cameraParameters = GetCameraParameterCollection();
                if (cameraParameters.ContainsId("MaxPixelWidth") &&
                     cameraParameters.ContainsId("MaxPixelHeight"))
                {
                    var maxX = (int)cameraParameters["MaxPixelWidth"].Value;
                    var maxY = (int)cameraParameters["MaxPixelHeight"].Value;

                    // Integer division: for 2048 x 1536 this gives x0 512, y0 384, width 1024,
                    // height 768; for an odd width of 2049 it gives x0 512 and width 1024, so the
                    // region spans 512 to 1536.
                    var x0 = maxX / 4;
                    var y0 = maxY / 4;
                    var width = maxX / 2;
                    var height = maxY / 2;


                    var roi = new Rectangle(x0, y0, width, height);

                    _UpdateRoiParameterValues(cameraName, roi);

                    DeviceQueueManager.PushSetRoi(roi);
                }
            }
        }

        /// <summary>
        /// Argument checks run before the camera check, so bad values throw even with no camera
        /// loaded. With no camera, or without MaxPixelWidth and MaxPixelHeight, valid arguments are
        /// silently ignored.
        /// </summary>
        public void SetRoi(int x, int y, int width, int height)
        {
            if (x < 0)
            {
                throw new ArgumentException("x cannot be negative", "x");
            }

            if (y < 0)
            {
                throw new ArgumentException("y cannot be negative", "y");
            }

            if (width <= 0)
            {
                throw new ArgumentException("Width must be larger than zero", "width");
            }

            if (height <= 0)
            {
                throw new ArgumentException("Height must be larger than zero", "height");
            }

            if (ActiveCameraName != NoActiveCamera)
            {
                var cameraParameters = GetCameraParameterCollection();
                if (cameraParameters.ContainsId("MaxPixelWidth") &&
                     cameraParameters.ContainsId("MaxPixelHeight"))
                {
                    var maxX = (int)cameraParameters["MaxPixelWidth"].Value;
                    var maxY = (int)cameraParameters["MaxPixelHeight"].Value;

                    // The right edge may equal the chip width: with maxX 2048, x 1000 and width
                    // 1048 pass, while width 1100 gives 2100 and throws.
                    if (x + width > maxX)
                    {
                        throw new ArgumentException("Requested Roi is off the boundaries", "width");
                    }

                    if (y + height > maxY)
                    {
                        throw new ArgumentException("Requested Roi is off the boundaries", "height");
                    }

                    var roi = new Rectangle(x, y, width, height);

                    _UpdateRoiParameterValues(HardwareManager.ActiveCameraName, roi);

                    DeviceQueueManager.PushSetRoi(roi);
                }
            }
        }
        #endregion Roi Related

        /// <summary>
        /// Returns the first installed device with that name, or the default DeviceUsage value when
        /// no installed device matches.
        /// </summary>
        public DeviceUsage GetDeviceUsage(string deviceName)
        {
            return HardwareManager.InstalledDevices.Where(device => device.Name == deviceName)
                        .Select(device => device.Usage).FirstOrDefault();
        }

        #region Camera-related callbacks

        /// <summary>
        /// Static event raised with a null sender from ConfigureActiveCamera, SelectCurrentChannel
        /// and the forwarded HardwareManager notice.
        /// </summary>
        public static event EventHandler<EventArgs> ActiveCameraChanged;

        private static void _RaiseActiveCameraChanged(EventArgs e)
        {
            EventHandler<EventArgs> handler = ActiveCameraChanged;
            if (handler != null)
            {
                handler(null, e);
            }
        }

        /// <summary>
        /// Creates the three setting collections, each with a none entry where needed, and all the
        /// position and motor holders; Initialize calls it before any code that reads these
        /// properties.
        /// </summary>
        private void _ConfigureParameterLists()
        {
            HardwareSettingCollection = new HardwareSettingCollection();
            IlluminationSettingCollection = new IlluminationSettingCollection();
            MagnificationSettingCollection = new MagnificationSettingCollection();

            HardwareSettingCollection.SubscribeSelectedParameterChanged();

            // Note: This special null setting is required to handle the user pressing the Apply button when the
            // "< None >" is selected for the Illumination Settings. This special setting is fundamentally coupled with:
            // - IlluminationSettingCollection.AreActiveShuttersOpen being set if this setting is selected.
            // - IlluminationSetting.AreActiveShuttersOpen is applied to shutters off when this setting isn't selected.
            // Where the application can get changed if and when the user attempts to
            // apply the setting to the hardware, when they may not necessarily have the appropriate hardware
            // available while they're disconnected from the microscope.
            var illuminationSetting = new IlluminationSetting("< None >");

            // The illumination none setting is added at creation;
            // _ResetSettingCollectionsSelectedParameter later looks it up by the same name to
            // force a neutral selection.
            IlluminationSettingCollection.Add(illuminationSetting);

            IlluminationSettingCollection.SelectedParameterChanged += _HandleSelectedIlluminationSettingChangedEvent;
            // Subscribed after _HandleSelectedIlluminationSettingChangedEvent, so on each
            // selection the shutter handling runs before ProtocolManager is told.
            IlluminationSettingCollection.SelectedParameterChanged += _HandleSelectedIlluminationSettingForProtocolManagerChangedEvent;

            // Starts false with default flags; it is not attached to any device and only mirrors
            // the shared shutter state.
            AreActiveShuttersOpen = ValueParameter<bool>.Create(null,
                "AreActiveShuttersOpen", UserStrings.IlluminationAreActiveShuttersOpenName,
                UserStrings.IlluminationAreActiveShuttersOpenDescription, Facets.DefaultFlags, false, null, null);

            // ShutterOpenStateChanged is a static event on IlluminationSetting, so hardware
            // shutter changes from any setting reach _HandleShutterStateChanged.
            IlluminationSetting.ShutterOpenStateChanged += _HandleShutterStateChanged;
            AreActiveShuttersOpen.PropertyChanged += _HandleAreActiveShuttersOpenChanged;

            var magnificationSetting = new MagnificationSetting("< None >");
            // The magnification none entry gets the calibration-units label used when no
            // calibration is selected.
            magnificationSetting.CalibrationUnits.SetValue(UserStrings.MagnificationSettingNoneCalibrationUnitsLabel);
            MagnificationSettingCollection.Add(magnificationSetting);

            MagnificationSettingCollection.SelectedParameterChanged += _HandleSelectedMagnificationSettingChangedEvent;


            // !These device dictionary entries must match what is in FullClient.exe and what is in the hardware profile
            
            ActiveXPosition = ClientParameterHolder<double>.Create(null,
                _ActiveXPositionParameterName, UserStrings.ActiveXPositionDisplayName, UserStrings.ActiveXPositionDescription);
            // Only the X, Y and Z holders get connection-change handlers, which drop the stage
            // offset of a device they stop using; Z2 and the motor holders have none.
            ActiveXPosition.ClientParameterConnectionChanged += _HandleActiveXClientParameterChanged;
            
            ActiveYPosition = ClientParameterHolder<double>.Create(null,
                _ActiveYPositionParameterName, UserStrings.ActiveYPositionDisplayName, UserStrings.ActiveYPositionDescription);
            ActiveYPosition.ClientParameterConnectionChanged += _HandleActiveYClientParameterChanged;

            ActiveZPosition = ClientParameterHolder<double>.Create(null,
                _ActiveZPositionParameterName, UserStrings.ActiveZPositionDisplayName, UserStrings.ActiveZPositionDescription);
            ActiveZPosition.ClientParameterConnectionChanged += _HandleActiveZClientParameterChanged;

            ActiveZ2Position = ClientParameterHolder<double>.Create(null, 
                _ActiveZ2PositionParameterName, UserStrings.Z2PositionDisplayName, UserStrings.Z2PositionDescription);
            
            // Bound to the active camera rather than a stage device, by
            // _ConnectToZallevelProcessingBlackLevel.
            ZallevelProcessingBlackLevel = ClientParameterHolder<double>.Create(null,
                _ZallevelProcessingBlackLevelParameterName, UserStrings.ZallevelProcessingBlackLevelDisplayName, UserStrings.ZallevelProcessingBlackLevelDescription);
            
            AutofocusZMotor = ClientParameterHolder<double>.Create(null,
                _AutofocusZMotorParameterName, UserStrings.AutofocusZMotorSelectorDisplayName, UserStrings.AutofocusZMotorSelectorDescription);
            
            ZSeriesZMotor = ClientParameterHolder<double>.Create(null,
                _ZSeriesZMotorParameterName, UserStrings.ZSeriesZMotorDisplayName, UserStrings.ZSeriesZMotorDescription);

            TravelOffsetZMotor = ClientParameterHolder<double>.Create(null,
                _TravelOffsetZMotorParameterName, UserStrings.TravelOffsetZMotorDisplayName, UserStrings.TravelOffsetZMotorDescription);
        }

        private void _HandleAreActiveShuttersOpenChanged(object sender, System.ComponentModel.PropertyChangedEventArgs e)
        {
            // Reacts only to the Value property. It acts when the selected illumination setting is
            // modifiable and the new value differs from the shared shutter state, which stops it
            // re-firing after _HandleShutterStateChanged copies hardware state in.
            if (e.PropertyName == "Value")
            {
                var value = AreActiveShuttersOpen.GetValue();

                if (IlluminationSettingCollection.SelectedParameter.IsModifiable && value!=IlluminationSetting.IsShutterOpen)
                {
                    if (value)// open shutters
                    {                        
                        IlluminationSettingCollection.SelectedParameter.OpenAllActiveShutters();
                    }               
                    else  // close shutters
                    {                       
                        IlluminationSettingCollection.SelectedParameter.CloseAllActiveShutters();   
                    }
                }
            }
        }

        /// <summary>
        /// Copies the hardware shutter state into AreActiveShuttersOpen when they differ and the
        /// parameter is modifiable; a locked parameter keeps the false value forced by
        /// _ApplySelectedIlluminationSetting.
        /// </summary>
        void _HandleShutterStateChanged(object sender, EventArgs e)
        {
            if (AreActiveShuttersOpen.GetValue() != IlluminationSetting.IsShutterOpen
                && AreActiveShuttersOpen.GetIsModifiable())
            {                
                AreActiveShuttersOpen.Value = IlluminationSetting.IsShutterOpen;
            }
        }

        /// <summary>
        /// Passes every new illumination selection, including null or non-modifiable ones, on to
        /// ProtocolManager.
        /// </summary>
        private void _HandleSelectedIlluminationSettingForProtocolManagerChangedEvent(
            object sender, SelectedParameterChangedEventArgs<IlluminationSetting> e)
        {
            var currentSetting = e.NewSelectedParameter;

            ProtocolManager.ApplyIlluminationSetting(currentSetting);
        }

        private void _HandleSelectedIlluminationSettingChangedEvent(
            object sender, SelectedParameterChangedEventArgs<IlluminationSetting> e)
        {
            var currentSetting = e.NewSelectedParameter;
            var previousSetting = e.PreviousSelectedParameter;

            // Both the new and the previous selection are needed, because the previous setting's
            // shutters are closed before the new one's open.
            _ApplySelectedIlluminationSetting(currentSetting, previousSetting);
        }
        /// <summary>
        /// When a new selection is made by the user and applied via the Apply button, this callback is invoked.
        /// 
        /// The parameter is an object that contains all the information that is associated with the new selection.
        /// </summary>
        private void _ApplySelectedIlluminationSetting(IlluminationSetting currentSetting, IlluminationSetting previousSetting)
        {
            // Illumination shutter state synchronization controls (they synchronize/cross-reference to and from isShutterOpen):
            // - AreActiveShuttersOpen
            // - IlluminationSetting.IsShutterOpen

            #region Spec 10.2 section 9.2.1.1 I.2.b. - The shutter must not just be open but controlled by the camera driver.

            if (currentSetting == null || !currentSetting.IsModifiable)
            {
                // coming from a modifiable parameter...
                AreActiveShuttersOpen.SetIsModifiable(true);
                // The parameter is unlocked only long enough to force it to false, then locked
                // again, so a missing or non-modifiable setting shows shutters as closed and
                // cannot be toggled.
                AreActiveShuttersOpen.SetValue(false);
                AreActiveShuttersOpen.SetIsModifiable(false);
            }
            else
            {
                // leaving a non-modifiable parameter...
                AreActiveShuttersOpen.SetIsModifiable(true);
            }

            #endregion // Spec 10.2 section 9.2.1.1 I.2.b. - The shutter must not just be open but controlled by the camera driver.

            // When shutters are open, moving from setting A to setting B closes A's shutters,
            // queues B if modifiable, then opens B's shutters; when shutters are closed the new
            // setting is only queued, so its shutters stay closed.
            if (IlluminationSetting.IsShutterOpen)
            {
                if (previousSetting != null)
                {
                    previousSetting.CloseAllActiveShutters();    
                }

                if (currentSetting != null && currentSetting.IsModifiable)
                {
                    currentSetting.AddToQueue();
                }

                if (currentSetting != null)
                {
                    // Shutters are reopened for a non-modifiable setting too; only queuing is
                    // skipped for it.
                    currentSetting.OpenAllActiveShutters();    
                }
            }
            else
            {
                if (currentSetting != null && currentSetting.IsModifiable)
                {
                    currentSetting.AddToQueue();
                }
            }
        }

        /// <summary>
        /// When a new selection is made by the user and applied via the Apply button, this callback is invoked.
        /// 
        /// The parameter is an object that contains all the information that is associated with the new selection.
        /// </summary>
        private void _HandleSelectedMagnificationSettingChangedEvent(object sender, SelectedParameterChangedEventArgs<MagnificationSetting> e)
        {
            // Only a modifiable selection is applied. The offset delegates are attached before
            // AddToQueue, and origins are recomputed afterwards from the offsets it may have set.
            var currentSetting = e.NewSelectedParameter;
            if (currentSetting != null && currentSetting.IsModifiable)
            {
                currentSetting.SetDeviceOffset = _SetStageDeviceOffset;
                currentSetting.GetDeviceOffset = _GetStageDeviceOffset;
                currentSetting.AddToQueue();
                StageSettings.UpdateOriginsByDeviceOffsets();
            }
        }

        /// <summary>
        /// Offsets for devices not bound to the active X, Y or Z holders are discarded.
        /// </summary>
        private void _SetStageDeviceOffset(string deviceName, double offset)
        {
            if (_IsActiveStageDevice(deviceName))
            {
                s_stageDeviceOffsets[deviceName] = offset;
            }
        }

        /// <summary>
        /// An active device with no stored offset gets 0.0 stored and returned; a non-active device
        /// returns 0.0 without creating an entry.
        /// </summary>
        private double _GetStageDeviceOffset(string deviceName)
        {
            if (_IsActiveStageDevice(deviceName))
            {
                if (!s_stageDeviceOffsets.ContainsKey(deviceName))
                {
                    s_stageDeviceOffsets[deviceName] = 0.0;
                }

                return s_stageDeviceOffsets[deviceName];
            }
            else
            {
                return 0.0;
            }
        }

        /// <summary>
        /// Null or empty names are rejected. Only devices bound to connected X, Y or Z1 holders
        /// count; the Z2 holder is not checked.
        /// </summary>
        private bool _IsActiveStageDevice(string deviceName)
        {
            if (string.IsNullOrEmpty(deviceName))
            {
                return false;
            }

            if (ActiveXPosition.IsConnected && deviceName == ActiveXPosition.DeviceName ||
                ActiveYPosition.IsConnected && deviceName == ActiveYPosition.DeviceName ||
                ActiveZPosition.IsConnected && deviceName == ActiveZPosition.DeviceName)
            {
                return true;
            }
            else
            {
                return false;
            }
        }

        /// <summary>
        /// Each collection is null-checked, so this also runs when _ConfigureParameterLists never
        /// created them; the references are cleared afterwards in all cases.
        /// </summary>
        private void _CleanupParameterLists()
        {
            if (HardwareSettingCollection != null)
            {
                HardwareSettingCollection.UnsubscribeSelectedParameterChanged();
            }

            if (IlluminationSettingCollection != null)
            {
                IlluminationSettingCollection.SelectedParameterChanged -= _HandleSelectedIlluminationSettingChangedEvent;
                IlluminationSettingCollection.SelectedParameterChanged -= _HandleSelectedIlluminationSettingForProtocolManagerChangedEvent;
            }

            if (MagnificationSettingCollection != null)
            {
                MagnificationSettingCollection.SelectedParameterChanged -= _HandleSelectedMagnificationSettingChangedEvent;
            }

            HardwareSettingCollection = null;
            IlluminationSettingCollection = null;
            MagnificationSettingCollection = null;
        }

        private void _ResetSettingCollectionsSelectedParameter()
        {
            // Both illumination handlers are detached so selecting the none setting below does not
            // trigger them; the shutter logic is then applied directly and the handlers are
            // reattached at the end.
            IlluminationSettingCollection.SelectedParameterChanged -= _HandleSelectedIlluminationSettingChangedEvent;
            IlluminationSettingCollection.SelectedParameterChanged -= _HandleSelectedIlluminationSettingForProtocolManagerChangedEvent;

            // Clears the hardware setting selection by selecting null.
            HardwareSettingCollection.SelectParameter(null);

            var previousSetting = IlluminationSettingCollection.SelectedParameter;
            if (previousSetting != null)
            {
                // The previous selection's shutters are closed here and again by
                // _ApplySelectedIlluminationSetting when the shared shutter state is still open.
                previousSetting.CloseAllActiveShutters();
            }

            // Force the illumination setting selection to the "< None >" setting which is never not modifiable.
            var setting = GetIlluminationSettingByName("< None >");
            IlluminationSettingCollection.SelectParameter(setting);
            // Applied by hand because the handler is detached; with the none setting, which is
            // modifiable, the AreActiveShuttersOpen parameter is unlocked again.
            _ApplySelectedIlluminationSetting(setting, previousSetting);

            // magnification setting is not required to have <None> as an option, it can be null if user don't define it.
            var magSetting = GetMagnificationSettingByName("< None >");
            // Magnification none is looked up rather than assumed, and the selection is left
            // unchanged if no such entry exists.
            if (magSetting != null)
            {
                MagnificationSettingCollection.SelectParameter(magSetting);
            }

            // Offsets are cleared on every reset, so the next profile starts every stage device at
            // 0.0.
            s_stageDeviceOffsets.Clear();

            IlluminationSettingCollection.SelectedParameterChanged += _HandleSelectedIlluminationSettingChangedEvent;
            IlluminationSettingCollection.SelectedParameterChanged += _HandleSelectedIlluminationSettingForProtocolManagerChangedEvent;
        }

        /// <summary>
        /// Returns the first setting whose Name value matches with ordinal string equality, or null
        /// when none matches or the collection is empty; duplicates resolve to the first.
        /// </summary>
        [System.Diagnostics.CodeAnalysis.SuppressMessage("Microsoft.Design", "CA1004:GenericMethodsShouldProvideTypeParameter")]
        public T GetDeviceSettingByName<T, TItemType>(IEnumerable<T> collection, string settingName)
            where T : DeviceSetting<TItemType>, new()
            where TItemType : PositionSettingItem, new()
        {
            return collection.FirstOrDefault(settingInItems => settingInItems.Name.GetValue() == settingName);
        }

        public IlluminationSetting GetIlluminationSettingByName(string settingName)
        {
            // Reads the property at call time, so between Shutdown and the next Initialize the
            // collection is null.
            var collection = IlluminationSettingCollection;
            return GetDeviceSettingByName<IlluminationSetting, IlluminationSettingItem>(collection, settingName);
        }

        public HardwareSetting GetHardwareSettingByName(string settingName)
        {
            var collection = HardwareSettingCollection;
            return GetDeviceSettingByName<HardwareSetting, PositionSettingItem>(collection, settingName);
        }

        public MagnificationSetting GetMagnificationSettingByName(string settingName)
        {
            var collection = MagnificationSettingCollection;
            return GetDeviceSettingByName<MagnificationSetting, MagnificationSettingItem>(collection, settingName);
        }

        #endregion

        #region Acquisition Parameters

        #region Client Parameter Collection Methods
        /// <summary>
        /// These methods are used to obtain special dictionary for use by the user interface. It permits the user interface to interrogate
        /// various characteristics about the underlying hardware.
        /// </summary>
        public ClientParameterHolder<double> ActiveXPosition { get; private set; }
        public ClientParameterHolder<double> ActiveYPosition { get; private set; }
        public ClientParameterHolder<double> ActiveZPosition { get; private set; }
        public ClientParameterHolder<double> ActiveZ2Position { get; private set; }
        public ClientParameterHolder<double> ZallevelProcessingBlackLevel { get; private set; }
        public ClientParameterHolder<double> AutofocusZMotor { get; private set; }
		internal ClientParameterHolder<double> TravelOffsetZMotor { get; private set; }		
		public ClientParameterHolder<double> ZSeriesZMotor { get; private set; }
		
        /// <summary>
        /// Identifiers used when the holders are created in _ConfigureParameterLists; the
        /// black-level identifier also serves as the camera parameter name looked up in
        /// _ConnectToZallevelProcessingBlackLevel.
        /// </summary>
        private const string _ActiveXPositionParameterName = "ActiveXPosition";
        private const string _ActiveYPositionParameterName = "ActiveYPosition";
		private const string _ActiveZ2PositionParameterName = "ActiveZ2Position";
        private const string _ActiveZPositionParameterName = "ActiveZPosition";
		private const string _ZallevelProcessingBlackLevelParameterName = "ZallevelProcessingBlackLevel";
        private const string _AutofocusZMotorParameterName = "AutofocusZMotor";
        private const string _TravelOffsetZMotorParameterName = "_TravelOffsetZMotorParameterName";
        private const string _ZSeriesZMotorParameterName = "ZSeriesZMotor";

        /// <summary>
        /// Set when a camera loads, after configuration and after a channel switch; it is not reset
        /// by UnloadActiveCamera.
        /// </summary>
        public int SelectedCameraChannel { get; private set; }

        /// <summary>
        /// Returns false if the device queue is not idle when the queue is flushed.
        /// Returns true if the device queue is idle when the queue is flushed.
        /// </summary>
        public bool WaitForDeviceMovementsCompletion(int millisecondsTimeout)
        {
            // Queues a wait-for-all-peripherals step first, so the queue cannot go idle before
            // earlier device operations have completed; false means the timeout expired first.
            DeviceQueueManager.PushWaitForAllPeripheralOperations();
            
            return DeviceQueueManager.WaitForQueueIdle(millisecondsTimeout);
        }

        /// <summary>
        /// Lists loaded devices only, so devices that failed to load in OpenHardwareProfile are not
        /// included.
        /// </summary>
        internal Collection<string> GetDeviceNamesByCategory(DeviceCategory category)
        {
            var deviceNames = new Collection<string>();

            foreach (var device in HardwareManager.LoadedDevices.Where(device => device.Category == category))
            {
                deviceNames.Add(device.Name);
            }

            return deviceNames;
        }

        #region Patterned in CaptureWorks

        [System.Diagnostics.CodeAnalysis.SuppressMessage("Microsoft.Design", "CA1024:UsePropertiesWhereAppropriate")]
        public Collection<string> GetAllDeviceNames()
        {
            // Names of loaded devices in HardwareManager's order; SetPollingAllowable iterates
            // this list.
            var names = new Collection<string>();

            foreach (var device in HardwareManager.LoadedDevices)
            {
                names.Add(device.Name);
            }

            return names;
        }

        [System.Diagnostics.CodeAnalysis.SuppressMessage("Microsoft.Design", "CA1024:UsePropertiesWhereAppropriate")]
        public IList<string> GetAllPositionDeviceNames()
        {
            // A device counts as a position device when its parameter suite has a position key,
            // the same key the stage holders connect to.
            var positionDevices = HardwareManager.LoadedDevices.Where(d => d.Parameters.ContainsKey("position"));
            var deviceNames = positionDevices.Select(d=>d.Name);
            return deviceNames.ToList();
        }

        [System.Diagnostics.CodeAnalysis.SuppressMessage("Microsoft.Design", "CA1024:UsePropertiesWhereAppropriate")]
        public IList<string> GetAllInstalledCameraNames()
        {
            // Lists installed cameras, which need not be loaded.
            IEnumerable<string> deviceNames = HardwareManager.InstalledCameras.Select(device => device.Name);
            return deviceNames.ToList();
        }

        /// <summary>
        /// Returns the parameter suite of the loaded device with this name, or null; if several
        /// loaded devices share the name the last one wins.
        /// </summary>
        private static DeviceParameterSuite _GetDeviceParameters(string name)
        {
            DeviceParameterSuite parameterSuite = null;

            foreach (var device in HardwareManager.LoadedDevices.Where(device => device.Name == name))
            {
                parameterSuite = device.Parameters;
            }

            return parameterSuite;
        }

        [System.Diagnostics.CodeAnalysis.SuppressMessage("Microsoft.Design", "CA1024:UsePropertiesWhereAppropriate")]
        public CollectionParameter<AcquisitionClientParameter> GetCameraParameterCollection()
        {
            // Throws with no camera. Builds and caches the collection on first use; if the camera
            // has no parameter suite it returns null and caches nothing, so later calls try again.
            if (HardwareManager.ActiveCamera == null)
            {
                throw new AcquisitionFailureException("No loaded camera");
            }
            if (_acquisitionCameraClientParameterSuite == null)
            {
                var parameterSuite = HardwareManager.ActiveCamera.Parameters;
                
                if (parameterSuite == null)
                {
                    return null;
                }

                _acquisitionCameraClientParameterSuite = CollectionParameter<AcquisitionClientParameter>.Create(null,
                    _AcquisitionCameraClientParameterSuiteId, string.Empty, string.Empty);

                // Unlike GetDeviceParameterCollection, every camera parameter is wrapped here;
                // IsFunction is not checked.
                foreach (var parameter in parameterSuite)
                {
                    var acquisitionClientParameter = AcquisitionClientParameter.Generate(parameterSuite.UniqueID,
                        parameter.Name, parameter.DisplayName, parameter.Description);

                    _acquisitionCameraClientParameterSuite.Add(acquisitionClientParameter);
                }
            }

            return _acquisitionCameraClientParameterSuite;
        }

        public ICollection<string> ActiveCameraChannelNames
        {
            get {
                // An empty list, not null, is returned when no camera is loaded.
                if(HardwareManager.ActiveCamera == null)
                    return new List<string>(); // empty list

                return HardwareManager.ActiveCamera.GetChannelNames();
            }
        }


        #endregion

        #endregion // Client Parameter Collection Methods.

        /// <summary>
        /// Throws FileFormatException for a name with no loaded device. Function entries are left
        /// out; they go to GetDeviceFunctionCollection.
        /// </summary>
        public CollectionParameter<AcquisitionClientParameter> GetDeviceParameterCollection(string name)
        {
            var deviceParameters = _GetDeviceParameters(name);
            if (deviceParameters == null)
            {
                throw new FileFormatException("Device cannot be found");
            }

            CollectionParameter<AcquisitionClientParameter> collection;
            if (!_acquisitionClientParameterSuites.TryGetValue(name, out collection))
            {
                collection = CollectionParameter<AcquisitionClientParameter>.Create(null, deviceParameters.Name,
                    deviceParameters.Name, deviceParameters.Name);

                foreach (var deviceParameter in deviceParameters)
                {
                    if (!deviceParameter.IsFunction)
                    {
                        var acquisitionClientParameter = AcquisitionClientParameter.Generate(
                            deviceParameters.UniqueID,
                            deviceParameter.Name, deviceParameter.DisplayName,
                            deviceParameter.Description);

                        collection.Add(acquisitionClientParameter);
                        // The cache entry is written inside the loop, so a device with only
                        // function parameters gets a new, empty, uncached collection on each call.
                        _acquisitionClientParameterSuites[name] = collection;
                    }
                }
                
                // Runs once, after the new collection is built and before it is returned.
                AppContext.FlushQueue();
            }

            return collection;
        }

        /// <summary>
        /// Mirrors GetDeviceParameterCollection but keeps only function entries as actions, in its
        /// own cache, and does not flush the queue after building.
        /// </summary>
        internal CollectionParameter<AcquisitionClientAction> GetDeviceFunctionCollection(string name)
        {
            var deviceParameters = _GetDeviceParameters(name);
            if (deviceParameters == null)
            {
                throw new FileFormatException("Device cannot be found");
            }

            CollectionParameter<AcquisitionClientAction> collection;
            if (!_acquisitionClientFunctionSuites.TryGetValue(name, out collection))
            {
                collection = CollectionParameter<AcquisitionClientAction>.Create(null, deviceParameters.Name,
                    deviceParameters.Name, deviceParameters.Name);

                foreach (var deviceParameter in deviceParameters)
                {
                    if (deviceParameter.IsFunction)
                    {
                        var returnClientParameter = AcquisitionClientAction.Generate(
                            deviceParameters.UniqueID,
                            deviceParameter.Name, deviceParameter.DisplayName,
                            deviceParameter.Description);

                        collection.Add(returnClientParameter);
                        _acquisitionClientFunctionSuites[name] = collection;
                    }
                }
            }

            return collection;
        }

        /// <summary>
        /// Returns null for an empty device name, for a device that is not loaded (logged at Info
        /// level) or for a parameter id the device lacks, so callers handle absence without
        /// exceptions.
        /// </summary>
        internal AcquisitionClientParameter TryGetDeviceParameter(string deviceName, string parameterName)
        {
            if (string.IsNullOrEmpty(deviceName))
            {
                return null;
            }

            CollectionParameter<AcquisitionClientParameter> deviceParameters;
            try
            {
                deviceParameters = GetDeviceParameterCollection(deviceName);
            }
            catch (FileFormatException x)
            {
                ExceptionReporter.Reporter.HandleException(x, ExceptionStatus.Info);
                return null;
            }

            if (deviceParameters == null)
            {
                return null;
            }

            if (!deviceParameters.ContainsId(parameterName))
            {
                return null;
            }

            return deviceParameters[parameterName];
        }

        /// <summary>
        /// Same null-returning lookup as TryGetDeviceParameter, but over the device's functions.
        /// </summary>
        internal AcquisitionClientAction TryGetDeviceFunction(string deviceName, string functionName)
        {
            if (string.IsNullOrEmpty(deviceName))
            {
                return null;
            }

            CollectionParameter<AcquisitionClientAction> deviceFunctionCollection;
            try
            {
                deviceFunctionCollection = GetDeviceFunctionCollection(deviceName);
            }
            catch (FileFormatException x)
            {
                ExceptionReporter.Reporter.HandleException(x, ExceptionStatus.Info);
                return null;
            }

            if (deviceFunctionCollection == null)
            {
                return null;
            }

            if (!deviceFunctionCollection.ContainsId(functionName))
            {
                return null;
            }

            return deviceFunctionCollection[functionName];
        }
        #endregion

        #region Parameter hardware notifications processing

        /// <summary>
        /// Maps the event's UniqueID to a loaded device, then to its cached collection by name.
        /// Devices whose collection was never requested are skipped; otherwise the matching client
        /// parameter has its Value change raised so listeners reread it.
        /// </summary>
        private void _HandleDeviceParameterChangeEvent(object sender, DeviceParameterChangeEventArgs e)
        {
            var deviceBase = HardwareManager.LoadedDevices.FirstOrDefault(device => device.UniqueID == e.UniqueID);

            if (deviceBase != null)
            {
                CollectionParameter<AcquisitionClientParameter> deviceParameters;
                if (_acquisitionClientParameterSuites.TryGetValue(deviceBase.Name, out deviceParameters))
                {
                    var clientParameter = deviceParameters[e.ParameterName];

                    if (clientParameter != null)
                    {
                        clientParameter.ForceRaisePropertyChanged(Facets.Value);
                    }
                }
            }
        }

        /// <summary>
        /// Converts the camera parameter to its name and writes the new value into the cached
        /// camera collection; the name is expected to exist in that collection.
        /// </summary>
        private void _HandleCameraParameterChangeEvent(object sender, CameraParameterChangeEventArgs e)
        {
            var cameraName = e.CameraName;
            if (cameraName != NoActiveCamera)
            {
                var cameraParameters = GetCameraParameterCollection();
                var cameraParameter = cameraParameters[CameraDeviceParameterInfo.GetCameraParameterName(e.CameraParameter)];
                cameraParameter.Value = e.Value;
            }
        }

        /// <summary>
        /// Raises a Modifiable change on the cached parameter so listeners re-query whether it can
        /// be edited.
        /// </summary>
        private void _HandleCameraParameterAvailabilityChangeEvent(object sender, CameraParameterAvailabilityChangeEventArgs e)
        {
            var cameraName = e.CameraName;
            if (cameraName != NoActiveCamera)
            {
                var cameraParameters = GetCameraParameterCollection();
                var cameraParameter = cameraParameters[CameraDeviceParameterInfo.GetCameraParameterName(e.CameraParameter)];
                cameraParameter.ForceRaisePropertyChanged(Facets.Modifiable);
                cameraParameter.ForceRaisePropertyChanged(Facets.Modifiable);
            }
        }

        /// <summary>
        /// A range change refreshes the names of an enum parameter or raises a Value change on a
        /// value parameter; other parameter kinds get no notification.
        /// </summary>
        private void _HandleCameraParameterRangeChangeEvent(object sender, CameraParameterRangeChangeEventArgs e)
        {
            var cameraName = e.CameraName;
            if (cameraName != NoActiveCamera)
            {
                var cameraParameters = GetCameraParameterCollection();
                var cameraParameter = cameraParameters[CameraDeviceParameterInfo.GetCameraParameterName(e.CameraParameter)];

                var enumClientParameter = cameraParameter as AcquisitionEnumParameter;
                if (enumClientParameter != null)
                {
                    enumClientParameter.UpdateEnumNames();
                }

                var valueClientParameter = cameraParameter as AcquisitionValueParameter;
                if (valueClientParameter != null)
                {
                    valueClientParameter.ForceRaisePropertyChanged(Facets.Value);
                }
            }
        }

        /// <summary>
        /// The ROI from the event is written into the cached camera parameters; the device is not
        /// told again.
        /// </summary>
        private void _HandleCameraRoiChangeEvent(object sender, CameraRoiChangeEventArgs e)
        {
            _UpdateRoiParameterValues(e.CameraName, e.Roi);
        }
        #endregion // Parameter hardware notifications processing

        #region Parameter ClientParameter connections and other callbacks.

        private static void _HandleActiveXClientParameterChanged(object sender, ClientParameterConnectionChangedEventArgs args)
        {
            // When the X holder moves to another device, the previous device's offset is removed,
            // so a stage that moves from device A to device B starts B from 0.0 on its next lookup
            // while A's old offset is not kept.
            if (args.PreviousDeviceName != null && args.PreviousDeviceName != args.NewDeviceName
                && s_stageDeviceOffsets.ContainsKey(args.PreviousDeviceName))
            {
                s_stageDeviceOffsets.Remove(args.PreviousDeviceName);
            }
        }

        /// <summary>
        /// Binds the X holder to the selected motor's position, else to the first motor in the
        /// list, else disconnects it; a null motor collection throws.
        /// </summary>
        internal void ConnectToCorrectXPosition()
        {
            if (StageSettings.XMotorCollection == null)
            {
                throw new AcquisitionFailureException("XMotorCollection should not be null");
            }

            if (StageSettings.XMotorCollection.SelectedParameter != null)
            {
                ActiveXPosition.ConnectToClientParameter(StageSettings.XMotorCollection.SelectedParameter.GetValue(),
                    "position");
            }
            else if (StageSettings.XMotorCollection.Count > 0)
            {
                ActiveXPosition.ConnectToClientParameter(StageSettings.XMotorCollection.First().GetValue(),
                    "position");
            }
            else
            {
                ActiveXPosition.DisconnectClientParameter();
            }
        }

        /// <summary>
        /// Same offset cleanup as the X handler, for the Y holder.
        /// </summary>
        private static void _HandleActiveYClientParameterChanged(object sender, ClientParameterConnectionChangedEventArgs args)
        {
            if (args.PreviousDeviceName != null && args.PreviousDeviceName != args.NewDeviceName
                && s_stageDeviceOffsets.ContainsKey(args.PreviousDeviceName))
            {
                s_stageDeviceOffsets.Remove(args.PreviousDeviceName);
            }
        }

        /// <summary>
        /// Same selection, first-item and disconnect fallback as ConnectToCorrectXPosition, using
        /// the Y motor list.
        /// </summary>
        internal void ConnectToCorrectYPosition()
        {
            if (StageSettings.YMotorCollection == null)
            {
                throw new AcquisitionFailureException("YMotorCollection should not be null");
            }

            if (StageSettings.YMotorCollection.SelectedParameter != null)
            {
                ActiveYPosition.ConnectToClientParameter(StageSettings.YMotorCollection.SelectedParameter.GetValue(),
                    "position");
            }
            else if (StageSettings.YMotorCollection.Count > 0)
            {
                ActiveYPosition.ConnectToClientParameter(StageSettings.YMotorCollection.First().GetValue(),
                    "position");
            }
            else
            {
                ActiveYPosition.DisconnectClientParameter();
            }
        }

        /// <summary>
        /// Same offset cleanup as the X handler, for the Z holder.
        /// </summary>
        private static void _HandleActiveZClientParameterChanged(object sender, ClientParameterConnectionChangedEventArgs args)
        {
            if (args.PreviousDeviceName != null && args.PreviousDeviceName != args.NewDeviceName
                && s_stageDeviceOffsets.ContainsKey(args.PreviousDeviceName))
            {
                s_stageDeviceOffsets.Remove(args.PreviousDeviceName);
            }
        }

        /// <summary>
        /// Same selection, first-item and disconnect fallback as ConnectToCorrectXPosition, using
        /// the Z1 motor list.
        /// </summary>
        internal void ConnectToCorrectZ1Position()
        {
            if (StageSettings.Z1MotorCollection == null)
            {
                throw new AcquisitionFailureException("Z1MotorCollection should not be null");
            }

            if (StageSettings.Z1MotorCollection.SelectedParameter != null)
            {
                ActiveZPosition.ConnectToClientParameter(StageSettings.Z1MotorCollection.SelectedParameter.GetValue(),
                    "position");
            }
            else if (StageSettings.Z1MotorCollection.Count > 0)
            {
                ActiveZPosition.ConnectToClientParameter(StageSettings.Z1MotorCollection.First().GetValue(),
                    "position");
            }
            else
            {
                ActiveZPosition.DisconnectClientParameter();
            }
        }

        /// <summary>
        /// Unlike X, Y and Z1 there is no first-item fallback: the none entry disconnects Z2, and a
        /// missing selection disconnects it and then throws, since the list is expected to hold at
        /// least the none entry.
        /// </summary>
        internal void ConnectToCorrectZ2Position()
        {
            if (StageSettings.Z2MotorCollection == null)
            {
                throw new AcquisitionFailureException("Z2MotorCollection should not be null");
            }

            if (StageSettings.Z2MotorCollection.SelectedParameter != null)
            {
                if (StageSettings.Z2MotorCollection.SelectedParameter.GetValue() == "< None >")
                {
                    ActiveZ2Position.DisconnectClientParameter();
                    }
                else
                {
                    ActiveZ2Position.ConnectToClientParameter(StageSettings.Z2MotorCollection.SelectedParameter.GetValue(),
                        "position");
                }
            }
            else
            {
                ActiveZ2Position.DisconnectClientParameter();
                throw new AcquisitionFailureException("Z2MotorCollection must have at least < None > as one item");
            }
        }

        private void _ConnectToZallevelProcessingBlackLevel()
        {
            // Binds only when a camera is loaded and exposes this parameter; otherwise the holder
            // is disconnected.
            if (IsCameraLoaded && ZallevelProcessingBlackLevel.IsClientParameterAvailable(ActiveCameraName, _ZallevelProcessingBlackLevelParameterName))
            {
                ZallevelProcessingBlackLevel.ConnectToClientParameter(ActiveCameraName, _ZallevelProcessingBlackLevelParameterName);
            }
            else
            {
                ZallevelProcessingBlackLevel.DisconnectClientParameter();
            }
        }

		/// <summary>
		/// Callback for StageSettings.AutofocusZMotorSelector changes; the facet argument is not
		/// used.
		/// </summary>
		private void _UpdateAutofocusZMotorConnection(Facets obj)
        {
            ConnectToCorrectAutofocusZMotor();
        }

        /// <summary>
        /// A Z1 selection binds to Z1's device only while Z1 is connected, and likewise for Z2; any
        /// other selector value or an unconnected target disconnects the holder.
        /// </summary>
        internal void ConnectToCorrectAutofocusZMotor()
        {
            if (StageSettings.AutofocusZMotorSelector.GetValueAsEnum() == ZMotorSelector.Z1Motor && ActiveZPosition.IsConnected)
            {
                AutofocusZMotor.ConnectToClientParameter(ActiveZPosition.DeviceName, "position");
            }
            else if (StageSettings.AutofocusZMotorSelector.GetValueAsEnum() == ZMotorSelector.Z2Motor && ActiveZ2Position.IsConnected)
            {
                AutofocusZMotor.ConnectToClientParameter(ActiveZ2Position.DeviceName, "position");
            }
            else
            {
                AutofocusZMotor.DisconnectClientParameter();
            }
        }

        /// <summary>
        /// Callback for StageSettings.TravelOffsetZMotorSelector changes; the facet argument is not
        /// used.
        /// </summary>
        private void _UpdateTravelOffsetZMotorConnection(Facets obj)
        {
            ConnectToCorrectTravelOffsetZMotor();
        }

        /// <summary>
        /// Same Z1 or Z2 resolution as ConnectToCorrectAutofocusZMotor, driven by the travel-offset
        /// selector.
        /// </summary>
        internal void ConnectToCorrectTravelOffsetZMotor()
        {
            if (StageSettings.TravelOffsetZMotorSelector.GetValueAsEnum() == ZMotorSelector.Z1Motor && ActiveZPosition.IsConnected)
            {
                TravelOffsetZMotor.ConnectToClientParameter(ActiveZPosition.DeviceName, "position");
            }
            else if (StageSettings.TravelOffsetZMotorSelector.GetValueAsEnum() == ZMotorSelector.Z2Motor && ActiveZ2Position.IsConnected)
            {
                TravelOffsetZMotor.ConnectToClientParameter(ActiveZ2Position.DeviceName, "position");
            }
            else
            {
                TravelOffsetZMotor.DisconnectClientParameter();
            }
        }
               
        /// <summary>
        /// Callback for StageSettings.ZSeriesZMotorSelector changes; the facet argument is not
        /// used.
        /// </summary>
        private void _UpdateZSeriesZMotorConnection(Facets facets)
        {
            ConnectToCorrectZSeriesZMotor();
        }

        /// <summary>
        /// Same Z1 or Z2 resolution as ConnectToCorrectAutofocusZMotor, driven by the Z-series
        /// selector; IsZSeriesZ1MotorUsed and IsZSeriesZ2MotorUsed compare against the result.
        /// </summary>
        internal void ConnectToCorrectZSeriesZMotor()
        {
            if (StageSettings.ZSeriesZMotorSelector.GetValueAsEnum() == ZMotorSelector.Z1Motor && ActiveZPosition.IsConnected)
            {
                ZSeriesZMotor.ConnectToClientParameter(ActiveZPosition.DeviceName, "position");
            }
            else if (StageSettings.ZSeriesZMotorSelector.GetValueAsEnum() == ZMotorSelector.Z2Motor && ActiveZ2Position.IsConnected)
            {
                ZSeriesZMotor.ConnectToClientParameter(ActiveZ2Position.DeviceName, "position");
            }
            else
            {
                ZSeriesZMotor.DisconnectClientParameter();
            }
        }

        #endregion  // Parameter ClientParameter connections and other callbacks.       
    }
}
