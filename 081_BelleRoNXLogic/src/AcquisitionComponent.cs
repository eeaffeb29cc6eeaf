namespace BelleRo.NX.Logic {
    using System;
    using System.Collections;
    using System.Collections.Generic;
    using System.Collections.ObjectModel;
    using System.Collections.Specialized;
    using System.ComponentModel;
    using System.ComponentModel.Composition.Hosting;
    using System.Diagnostics.CodeAnalysis;
    using System.Globalization;
    using System.IO;
    using System.Linq;
    using System.Windows;
    using System.Windows.Forms;
    using BelleRo;
    using BelleRo.Acquisition;
    using BelleRo.ErrorHandling;
    using BelleRo.ExperimentManager;
    using BelleRo.Globals;
    using BelleRo.ImageAnalysis.AdvancedProcessing;
    using BelleRo.Licensing;
    using BelleRo.NX;
    using BelleRo.NX.Logic;
    using BelleRo.PersistentStorage;
    using BelleRo.StatusOutput;
    using BelleRo.Utilities;
    using BelleRo.Utilities.BaseTypes;
    using AppContext = BelleRo.Utilities.BaseTypes.AppContext;
    using BelleRo.Utilities.Core;
    using BelleRo.Utilities.Image;
    using BelleRo.Utilities.Parameters;
    using BelleRo.Utilities.Parameters.Windows;

    /// <summary>
    /// Logic component that owns the acquisition parameters. Most members are only valid after
    /// Initialize, because Initialize creates the state-access gates, commands, dictionaries and
    /// protocol links they use.
    /// </summary>
    [SuppressMessage("Microsoft.Naming", "CA1710:IdentifiersShouldHaveCorrectSuffix")]
    [SuppressMessage("StyleCop.CSharp.MaintainabilityRules", "SA1402:FileMayOnlyContainASingleClass", Justification = "Reviewed. Suppression is OK here.")]
    public class AcquisitionComponent : ParameterSuite, ILogicComponent, IStoppableOperation {

        private static readonly IStatusLog s_log = StatusOutputManager.GetLoggerByType(typeof(AcquisitionComponent));

        /// <summary>
        /// Parameter ids passed to the Create factories. Each one identifies a parameter within
        /// this suite, so changing a value changes the id under which that parameter is registered.
        /// </summary>
        private const string _AcquireParameterId = "Acquire";
        private const string _StopAcquisitionParameterId = "StopAcquire";
        private const string _AcquireStateAccessParameterId = "AcquireStateAccess";
        /// <summary>
        /// File name under which _SaveProtocolToDatasetDirectory writes the active protocol into
        /// each kept dataset's directory.
        /// </summary>
        private const string _AcquisitionProtocolName = "AcquisitionProtocol.xml";
        private const string _CameraResetButtonDisplayNameId = "CameraResetButtonString";
        private const string _CameraResetCommandId = "CameraResetCommandId";
        private const string _DeviceControlStateAccessParameterId = "DeviceControlStateAccess";
        private const string _FocusStabilizerCalculateOneShotOffsetAsynchronousId = "FocusStabilizerCalculateOneShotOffsetAsynchronous";
        private const string _FocusStabilizerCalculateOneShotOffsetSynchronousId = "FocusStabilizerCalculateOneShotOffsetSynchronous";
        private const string _FocusStabilizerContinuousIsOnId = "FocusStabilizerContinuousIsOn";
        private const string _FocusStabilizerContinuousStateId = "FocusStabilizerContinuousState";
        private const string _FocusStabilizerDisableContinuousAsynchronousId = "FocusStabilizerDisableContinuousAsynchronous";
        private const string _FocusStabilizerDisableContinuousSynchronousId = "FocusStabilizerDisableContinuousSynchronous";
        private const string _FocusStabilizerEnableContinuousAsynchronousId = "FocusStabilizerEnableContinuousAsynchronous";
        private const string _FocusStabilizerEnableContinuousSynchronousId = "FocusStabilizerEnableContinuousSynchronous";
        private const string _FocusStabilizerFindContinuousOffsetAsynchronousId = "FocusStabilizerFindContinuousOffsetAsynchronous";
        private const string _FocusStabilizerFindContinuousOffsetSynchronousId = "FocusStabilizerFindContinuousOffsetSynchronous";
        private const string _FocusStabilizerGoToMemorizedPositionAsynchronousId = "FocusStabilizerGoToMemorizedPositionAsynchronous";
        private const string _FocusStabilizerGoToMemorizedPositionSynchronousId = "FocusStabilizerGoToMemorizedPositionSynchronous";
        private const string _FocusStabilizerMemorizePositionAsynchronousId = "FocusStabilizerMemorizePositionAsynchronous";
        private const string _FocusStabilizerMemorizePositionSynchronousId = "FocusStabilizerMemorizePositionSynchronous";
        private const string _FocusStabilizerRunOneShotAsynchronousId = "FocusStabilizerRunOneShotAsynchronous";
        private const string _FocusStabilizerRunOneShotSynchronousId = "FocusStabilizerRunOneShotSynchronous";
        private const string _FocusStabilizerStatusStringId = "FocusStabilizerStatusString";
        private const string _HardwareInstallationStateAccessParameterId = "HardwareInstallationStateAccess";
        private const string _RequestCancelAutoExposeAccessId = "AutoExposeCancelStateAccess";
        private const string _RequestCancelAutofocusAccessId = "CancelAutoFocusAccess";
        private const string _RequestCancelImageAutofocusId = "CancelAutoFocus";
        private const string _RequestCancelParameterId = "Cancel";
        private const string _RequestCancelStateAccessParameterId = "RequestCancelStateAccess";
        private const string _RequestPauseParameterId = "Pause";
        private const string _RequestPauseStateAccessParameterId = "RequestPauseStateAccess";
        private const string _RequestResumeParameterId = "Resume";
        private const string _RequestResumeStateAccessParameterId = "RequestResumeStateAccess";
        private const string _RunImageAutofocusId = "RunImageAutofocus";
        private const string _SnapStateAccessParameterId = "SnapStateAccess";
        private const string _AutoExposeCommandId = "AutoExposeCommand";
        /// <summary>
        /// Used both as the id of this suite's Binning parameter and as the key into the camera's
        /// client parameter collection, so it must match the camera's own parameter id or the
        /// lookups in _SetupClientParameters and _SyncToClientParameter will not find it.
        /// </summary>
        private const string _BinningParameterName = "Binning";
        private const string _LiveBinningParameterName = "LiveBinning";
        private const string _RequestAutoExposeCancelCommandId = "RequestAutoExposeCancelCommand";
        private const string _SnapParameterName = "Snap";
        private const string _ToggleLiveParameterName = "ToggleLive";

        /// <summary>
        /// Facility name for s_notificationHelper. The numeric ids passed to its Error and Warning
        /// calls are looked up under this facility.
        /// </summary>
        private const string _FacilityId = "AcquisitionComponentFacility";

        private static readonly NotificationHelper s_notificationHelper = new NotificationHelper(_FacilityId);

        /// <summary>
        /// Static flag set for the duration of _HandleAcquisitionCompleteEvent. It keeps
        /// IsOperationRunning true while the finished dataset is being deleted or saved, even after
        /// the status monitor already reports inactive.
        /// </summary>
        private static bool s_iAcquisitionCompletionInProcess;

        /// <summary>
        /// Maps each acquisition token from OperationTokenService to the dataset being filled.
        /// BeginAcquisition adds the entry, and the finally block of
        /// _HandleAcquisitionCompleteEvent removes it. Plane events whose token has no entry are
        /// ignored. The dictionary is only created in Initialize.
        /// </summary>
        private Dictionary<int, IDataset> _acquisitionDatasets;
        /// <summary>
        /// Cached in Initialize from the manager and read by the status and cancel handlers. It is
        /// null before Initialize.
        /// </summary>
        private AcquisitionStatusMonitor _acquisitionStatusMonitor;
        /// <summary>
        /// Camera-side binning parameter currently linked two-way with Binning. It is kept so that
        /// _SetupClientParameters can remove both dependencies before linking the next camera's
        /// parameter.
        /// </summary>
        private ParameterBase _binningClientParameter;
        /// <summary>
        /// Camera binning parameter assigned in _SetupClientParameters. _HandleBinningChanged only
        /// syncs once this is non-null.
        /// </summary>
        private AcquisitionClientParameter _clientBinning;
        private AcquisitionClientParameter _clientLiveBinning;
        /// <summary>
        /// Set when writing a plane fails. While it is true, _HandleSeriesAcquiredPlaneReadyEvent
        /// skips every further plane. BeginAcquisition resets it for the next run.
        /// </summary>
        private bool _errorSavingImagesOccurred;
        /// <summary>
        /// Focus stabilizer runner of the currently active protocol. _ActivationHandler sets it and
        /// _DeactivationHandler clears it. It may be null, so every reader checks for null first.
        /// </summary>
        private IFocusStabilizerRunner _activeFocusStabilizer;
        /// <summary>
        /// True while hardware installation, device configuration, camera switching or channel
        /// selection is running. While set, IsOperationRunning reports true and cancellation is
        /// refused. Each setter resets it in a finally block.
        /// </summary>
        private bool _isInUnstoppableState;
        private ParameterBase _liveBinningClientParameter;

        #region Events

        /// <summary>
        /// Raised once per dataset that is kept after an acquisition completes. It is raised
        /// through AppContext.Invoke, not on the thread that reported completion.
        /// </summary>
        [SuppressMessage("Microsoft.Naming", "CA1702:CompoundWordsShouldBeCasedCorrectly", MessageId="Dataset")]
        public event EventHandler<DatasetAcquiredEventArgs> DatasetAcquired;

        /// <summary>
        /// Copies the delegate to a local first, so a handler that unsubscribes between the null
        /// check and the call cannot make the call fail.
        /// </summary>
        private void _RaiseDatasetAcquiredEvent(DatasetAcquiredEventArgs args) {
            EventHandler<DatasetAcquiredEventArgs> handler = DatasetAcquired;
            if (handler != null) {
                handler(this, args);
            }
        }

        #endregion // Events

        #region Properties

        #region Standard properties

        /// <summary>
        /// Fixed identifier string for this component.
        /// </summary>
        public string UniqueId {
            get {
                return "BelleRoComponent.Acquisition";
            }
        }

        /// <summary>
        /// Set true at the end of Initialize's setup and false at the end of Shutdown. Both methods
        /// throw if it is not in the state they expect, which rejects double initialization and
        /// shutdown without initialization.
        /// </summary>
        public bool IsComponentActive {
            get;
            private set;
        }

        /// <summary>
        /// Null while the application is offline, so no acquisition settings are offered then.
        /// </summary>
        public ParameterSuite ConfigurationSettings {
            get {
                return ApplicationLogic.IsOffline ? null : Settings;
            }
        }

        public string ConfigurationSettingsPropertyName {
            get {
                return "AcquisitionConfiguration";
            }
        }

        /// <summary>
        /// Auto-expose the selected channel. It is modifiable only through its dependency on
        /// SnapStateAccess.
        /// </summary>
        public CommandParameter AutoExposeCommand {
            get;
            private set;
        }

        public CommandParameter SnapFrameCommand {
            get;
            private set;
        }

        /// <summary>
        /// Starts live mode when it is off and stops it when it is on. It depends on
        /// SnapStateAccess.
        /// </summary>
        public CommandParameter ToggleLiveModeCommand {
            get;
            private set;
        }

        /// <summary>
        /// Display-side binning. It is mirrored to and from the camera's "Binning" client
        /// parameter, and it defaults to 1.0 until a camera is linked.
        /// </summary>
        public ValueParameter<double> Binning {
            get;
            private set;
        }

        public ValueParameter<double> LiveBinning {
            get;
            private set;
        }

        /// <summary>
        /// Cancels a running auto-expose. It is gated by _RequestCancelAutoExposeAccess, which is
        /// open only while auto-expose runs outside a cancellable acquisition.
        /// </summary>
        public CommandParameter RequestAutoExposeCancelCommand {
            get;
            private set;
        }

        /// <summary>
        /// Toggles the camera's "ResetEMGainProtection" client parameter. _SetupClientParameters
        /// makes it available only when the loaded camera has that parameter and reports it as
        /// available.
        /// </summary>
        public CommandParameter CameraResetCommand {
            get;
            private set;
        }

        /// <summary>
        /// Fires one FRAP pulse. It depends both on the FRAP pulse state access and on
        /// AcquireStateAccess.
        /// </summary>
        public CommandParameter Pulse {
            get;
            private set;
        }

        /// <summary>
        /// Filled from the camera's "ResetEMGainProtection" parameter display name when that
        /// parameter is present. Otherwise it keeps its last value.
        /// </summary>
        public ValueParameter<string> CameraResetButtonDisplayName {
            get;
            private set;
        }

        public ValueParameter<string> CameraResetButtonDescription {
            get;
            private set;
        }

        /// <summary>
        /// Same object as the manager's ProtocolManager. It is assigned in Initialize and null
        /// before that.
        /// </summary>
        public ProtocolManager ProtocolManager {
            get;
            private set;
        }

        /// <summary>
        /// Shortcut to the manager's stage settings. Motor selectors on it are gated by
        /// AcquireStateAccess in Initialize.
        /// </summary>
        private static StageSettings _StageSettings {
            get {
                return AcquisitionManager.StageSettings;
            }
        }

        /// <summary>
        /// Created in the constructor. Initialize loads it from storage before the hardware profile
        /// and camera are loaded, because both of those compare its paths with the manager's
        /// current ones.
        /// </summary>
        public AcquisitionComponentSettings Settings {
            get;
            private set;
        }

        /// <summary>
        /// Master gate for starting an acquisition. _AcquisitionProtocolStatusChanged makes it
        /// modifiable only when the monitor reports acquire available and neither autofocus nor the
        /// focus stabilizer is running. Acquire, channel edits, protocol import/export and the
        /// series and motor settings all depend on it.
        /// </summary>
        public StateAccessParameter AcquireStateAccess {
            get;
            private set;
        }

        /// <summary>
        /// Gate for snap, live and similar interactive camera commands. It is modifiable when the
        /// monitor reports snap available and the application is not offline.
        /// </summary>
        public StateAccessParameter SnapStateAccess {
            get;
            private set;
        }

        /// <summary>
        /// Gate for moving devices. When it turns off, its description carries the monitor's
        /// explanation for why device control is unavailable.
        /// </summary>
        public StateAccessParameter DeviceControlStateAccess {
            get;
            private set;
        }

        /// <summary>
        /// Gate for image autofocus. It depends both on DeviceControlStateAccess and on the
        /// manager's autofocus Z motor.
        /// </summary>
        public StateAccessParameter ImageAutofocusControlStateAccess {
            get;
            private set;
        }

        /// <summary>
        /// Gate for hardware installation commands such as SetDeviceOriginToCurrentPosition. It
        /// depends on AcquireStateAccess only while a camera is loaded (see
        /// _HandleActiveCameraChangedEvent).
        /// </summary>
        public StateAccessParameter HardwareInstallationStateAccess {
            get;
            private set;
        }

        /// <summary>
        /// Private gates behind RequestPause, RequestResume and RequestCancel/StopAcquisition. Each
        /// one mirrors the matching "is request available" flag of the status monitor.
        /// </summary>
        private StateAccessParameter _RequestPauseStateAccess {
            get;
            set;
        }

        /// <summary>
        /// Modifiable only while autofocus runs and the monitor does not report an acquisition
        /// cancel as available.
        /// </summary>
        private StateAccessParameter _RequestCancelAutofocusAccess {
            get;
            set;
        }

        private StateAccessParameter _RequestCancelAutoExposeAccess {
            get;
            set;
        }

        private StateAccessParameter _RequestResumeStateAccess {
            get;
            set;
        }

        private StateAccessParameter _RequestCancelStateAccess {
            get;
            set;
        }

        public CommandParameter AddChannel {
            get;
            private set;
        }

        public CommandParameter RemoveChannel {
            get;
            private set;
        }

        /// <summary>
        /// Takes the channel name as its argument and snaps only that channel of the active
        /// protocol.
        /// </summary>
        public CommandParameter SnapSingleChannel {
            get;
            private set;
        }

        public ValueParameter<string> ChannelGroupDisplayStrings {
            get;
            private set;
        }

        /// <summary>
        /// Starts a single snap of all channels in Snap mode, or a full acquisition in any other
        /// mode (see _BeginAcquire).
        /// </summary>
        public CommandParameter Acquire {
            get;
            private set;
        }

        public CommandParameter RequestPause {
            get;
            private set;
        }

        public CommandParameter RequestResume {
            get;
            private set;
        }

        /// <summary>
        /// Asks the user to confirm before cancelling, and holds the acquisition frozen while the
        /// dialog is open.
        /// </summary>
        public CommandParameter RequestCancel {
            get;
            private set;
        }

        /// <summary>
        /// Cancels without asking. Its UI visibility is swapped with Acquire whenever cancel
        /// availability changes.
        /// </summary>
        public CommandParameter StopAcquisition {
            get;
            private set;
        }

        public CommandParameter RunImageAutofocus {
            get;
            private set;
        }

        public CommandParameter RequestCancelImageAutofocus {
            get;
            private set;
        }

        /// <summary>
        /// The focus stabilizer commands come in synchronous and asynchronous pairs. All of them
        /// are gated and shown only once _ActivationHandler links them to the active protocol's
        /// stabilizer settings.
        /// </summary>
        public CommandParameter FocusStabilizerRunOneShotAsynchronous {
            get;
            private set;
        }

        public CommandParameter FocusStabilizerCalculateOneShotOffsetAsynchronous {
            get;
            private set;
        }

        public CommandParameter FocusStabilizerRunOneShotSynchronous {
            get;
            private set;
        }

        public CommandParameter FocusStabilizerFindContinuousOffsetSynchronous {
            get;
            private set;
        }

        public CommandParameter FocusStabilizerFindContinuousOffsetAsynchronous {
            get;
            private set;
        }

        public CommandParameter FocusStabilizerCalculateOneShotOffsetSynchronous {
            get;
            private set;
        }

        public CommandParameter FocusStabilizerEnableContinuousAsynchronous {
            get;
            private set;
        }

        public CommandParameter FocusStabilizerDisableContinuousAsynchronous {
            get;
            private set;
        }

        public CommandParameter FocusStabilizerEnableContinuousSynchronous {
            get;
            private set;
        }

        public CommandParameter FocusStabilizerDisableContinuousSynchronous {
            get;
            private set;
        }

        public CommandParameter FocusStabilizerMemorizePositionSynchronous {
            get;
            private set;
        }

        public CommandParameter FocusStabilizerMemorizePositionAsynchronous {
            get;
            private set;
        }

        public CommandParameter FocusStabilizerGoToMemorizedPositionSynchronous {
            get;
            private set;
        }

        public CommandParameter FocusStabilizerGoToMemorizedPositionAsynchronous {
            get;
            private set;
        }

        /// <summary>
        /// Display string showing whether continuous stabilization is on. It is set from
        /// UserStrings in _HandleFocusStabilizerContinuousIsOnChanged.
        /// </summary>
        public ValueParameter<string> FocusStabilizerContinuousState {
            get;
            private set;
        }

        public ValueParameter<bool> FocusStabilizerContinuousIsOn {
            get;
            private set;
        }

        public ValueParameter<string> FocusStabilizerContinuousStatusText {
            get;
            private set;
        }

        /// <summary>
        /// False when no protocol with a focus stabilizer is active.
        /// </summary>
        public bool FocusStabilizerContinuousIsOnSynchronous {
            get {
                return (_activeFocusStabilizer != null && _activeFocusStabilizer.ContinuousIsOnSynchronous);
            }
        }

        public CommandParameter ExportProtocol {
            get;
            private set;
        }

        public CommandParameter ImportProtocol {
            get;
            private set;
        }

        public CommandParameter ExportAcquisitionProtocolWithFileSelection {
            get;
            private set;
        }

        public CommandParameter ImportAcquisitionProtocolWithFileSelection {
            get;
            private set;
        }

        public CommandParameter CollectBackgrounds {
            get;
            private set;
        }

        public CommandParameter SetDeviceOriginToCurrentPosition {
            get;
            private set;
        }

        public IlluminationSettingCollection IlluminationSettings {
            get;
            private set;
        }

        public ObservableCollection<string> IlluminationSettingNames {
            get;
            private set;
        }

        /// <summary>
        /// Tracked in storage by Initialize so the chosen pulse illumination survives restarts.
        /// </summary>
        public ValueParameter<string> PulseIlluminationSettingName {
            get {
                return AcquisitionManager.Manager.Frap.PulseIlluminationSettingName;
            }
        }

        public MouseWheelControlDeviceSettings MouseWheelControlDeviceSettings {
            get {
                return AcquisitionManager.MouseWheelControlDeviceSettings;
            }
        }

        /// <summary>
        /// Depends on both SnapStateAccess and DeviceControlStateAccess, so the lock cannot be
        /// changed while either gate forbids it.
        /// </summary>
        public ValueParameter<bool> IsMouseWheelLocked {
            get {
                return MouseWheelControlDeviceSettings.IsMouseWheelLocked;
            }
        }

        /// <summary>
        /// Assigned AutoExposeRunner.AutoExpose in Initialize. Both auto-expose commands call
        /// through it.
        /// </summary>
        private AutoExposeRunner _AutoExposeRunner {
            get;
            set;
        }

        private static Live _Live {
            get {
                return AcquisitionManager.Manager.Live;
            }
        }

        public string ActiveCameraName {
            get {
                return AcquisitionManager.Manager.ActiveCameraName;
            }
        }

        /// <summary>
        /// Read live from the manager. CurrentCameraChannel is a separate parameter that
        /// _UpdateChannelCollection sets from this value.
        /// </summary>
        public int SelectedCameraChannel {
            get {
                return AcquisitionManager.Manager.SelectedCameraChannel;
            }
        }

        /// <summary>
        /// Rebuilt from the active camera's channel names whenever the camera or its channel count
        /// changes. It is created in Initialize.
        /// </summary>
        public ObservableCollection<string> CameraChannelNames {
            get;
            private set;
        }

        public bool IsCameraLoaded {
            get {
                return AcquisitionManager.Manager.IsCameraLoaded;
            }
        }

        #endregion // Standard properties

        #region Logic-only / agnostic properties
        public MagnificationSettingCollection MagnificationSettings {
            get;
            private set;
        }

        public HardwareSettingCollection HardwareSettings {
            get;
            private set;
        }

        /// <summary>
        /// The TimeSeries, ZSeries, StageSeries and ProtocolActionsSetting properties capture the
        /// objects of the protocol that was active during Initialize. They are not reassigned when
        /// another protocol is activated.
        /// </summary>
        public TimeSeries TimeSeries {
            get;
            private set;
        }

        public ZSeries ZSeries {
            get;
            private set;
        }

        public StageSeries StageSeries {
            get;
            private set;
        }

        public ProtocolActionsSetting ProtocolActionsSetting {
            get;
            private set;
        }

        /// <summary>
        /// Read through on every access, so unlike TimeSeries it reflects whichever protocol is
        /// active now.
        /// </summary>
        public ProtocolAutofocusSetting ProtocolAutofocusSetting {
            get {
                return AcquisitionManager.Manager.ProtocolManager.ActiveProtocol.ProtocolAutofocusSetting;
            }
        }

        /// <summary>
        /// Set by _ActivationHandler to the stabilizer's one-shot offset when that is available,
        /// otherwise to its continuous offset. It stays null when no stabilizer was ever activated.
        /// </summary>
        public ValueParameter<double> DisplayFocusAdjustment {
            get;
            set;
        }

        public IAcquisitionProtocol InteractiveProtocol {
            get {
                return AcquisitionManager.Manager.ProtocolManager.InteractiveProtocol;
            }
        }

        public IAcquisitionProtocol MultidimensionalProtocol {
            get {
                return AcquisitionManager.Manager.ProtocolManager.MultidimensionalProtocol;
            }
        }

        public IAcquisitionProtocol HighSpeedProtocol {
            get {
                return AcquisitionManager.Manager.ProtocolManager.HighSpeedAcquisitionRunner;
            }
        }

        public IAcquisitionProtocol FrapProtocol {
            get {
                return AcquisitionManager.Manager.ProtocolManager.FrapProtocol;
            }
        }

        public BackgroundCorrection BackgroundCorrection {
            get;
            private set;
        }

        /// <summary>
        /// Created in the constructor with _HandleSetCurrentCameraChannel as its handler, so a
        /// change leads to a posted channel switch on the hardware.
        /// </summary>
        public ValueParameter<int> CurrentCameraChannel {
            get;
            private set;
        }

        public FrapCalibrationSettings FrapCalibrationSettings {
            get;
            private set;
        }

        /// <summary>
        /// Uses _FindPointInImage to locate the laser spot in background-subtracted images.
        /// </summary>
        public FrapCalibrationRunner FrapCalibrationRunner {
            get;
            private set;
        }
        #endregion // Logic-only / agnostic properties

        #endregion // Properties

        #region New methods

        /// <summary>
        /// Only creates Settings and CurrentCameraChannel. Everything else waits for Initialize.
        /// </summary>
        public AcquisitionComponent() : base("AcquisitionComponent") {
            Settings = new AcquisitionComponentSettings();

            CurrentCameraChannel = ValueParameter<int>.Create(
                null,
                "CurrentCameraChannel",
                string.Empty,
                string.Empty,
                Facets.Available | Facets.Modifiable,
                0,
                null,
                _HandleSetCurrentCameraChannel);
        }

        /// <summary>
        /// True from BeginAcquisition until the completion handler's finally block removes the
        /// entry. A null dataset gives false.
        /// </summary>
        [SuppressMessage("Microsoft.Naming", "CA1702:CompoundWordsShouldBeCasedCorrectly", MessageId="Dataset")]
        [SuppressMessage("Microsoft.Naming", "CA1702:CompoundWordsShouldBeCasedCorrectly", MessageId="dataset")]
        public bool IsDatasetBeingAcquired(IDataset dataset) {
            return (dataset != null) && _acquisitionDatasets.ContainsValue(dataset);
        }
        
        public IEnumerable<string> ListOfDevices {
            get {
                return AcquisitionManager.Manager.GetAllDeviceNames();
            }
        }

        public IEnumerable<string> ListOfPositionDevices {
            get {
                return AcquisitionManager.Manager.GetAllPositionDeviceNames();
            }
        }

        /// <summary>
        /// Asynchronously selects the current channel
        /// </summary>
        private void _HandleSetCurrentCameraChannel(ValueParameter<int> obj) {
            // The lambda reads CurrentCameraChannel when it runs, not when the change arrived.
            // BeginInvoke posts it, so the parameter change finishes before the hardware switch
            // starts.
            Action action = () => _SelectCurrentChannel(CurrentCameraChannel.GetValue(), ExceptionHandling.ReportExceptionAsNotification);
            AppContext.BeginInvoke(action);
        }

        /// <summary>
        /// Throws LogicFailureException when the manager reports that the wait did not end within
        /// the timeout.
        /// </summary>
        public void WaitForDeviceMovementsCompletion() {
            // Wait using device traveling time-out (separate from the Busy acquisition time-out).
            if (!AcquisitionManager.Manager.WaitForDeviceMovementsCompletion(10000)) {
                throw new LogicFailureException("Device movement completion timeout.");
            }
        }

        public CollectionParameter<AcquisitionClientParameter> GetDeviceParameterList(string deviceName) {
            return AcquisitionManager.Manager.GetDeviceParameterCollection(deviceName);
        }

        [SuppressMessage("Microsoft.Design", "CA1024:UsePropertiesWhereAppropriate")]
        public CollectionParameter<AcquisitionClientParameter> GetCameraParameterList() {
            return AcquisitionManager.Manager.GetCameraParameterCollection();
        }

        /// <summary>
        /// A license key becoming available thaws the status monitor. Losing it first stops live
        /// mode, if it is running, and then requests a freeze, so live acquisition does not keep
        /// running without a key.
        /// </summary>
        private void _HandleLicenseStatusEvent(object sender, LicenseStatusEventArgs e) {
            AcquisitionManager acqManager = AcquisitionManager.Manager;
            if (e.KeyAvailable) {
                acqManager.AcquisitionStatusMonitor.Thaw();
            } else {
                if (acqManager.AcquisitionStatusMonitor.IsInLiveMode) {
                    acqManager.Live.StopLive();
                }
                acqManager.AcquisitionStatusMonitor.RequestFreeze();
            }
        }

        /// <summary>
        /// Hold is paired with Release in the finally block, so the event args are released even
        /// when a dataset call throws. A time step is opened lazily on its first plane and closed
        /// on the plane flagged TimeStepCompleted. For example, three planes of time step 4 with
        /// the third flagged give StartAddTimeStep(4), three AddPlaneInTimeStep calls, then
        /// EndAddTimeStep.
        /// </summary>
        private void _HandleSeriesAcquiredPlaneReadyEvent(object sender, AcquiredPlaneReadyEventArgs e) {
            e.Hold();
            try {
            IDataset dataset;
            // Planes of an unknown acquisition token, and any plane arriving after a save error,
            // are dropped without touching a dataset.
            if (!_errorSavingImagesOccurred && _acquisitionDatasets.TryGetValue(e.AcquisitionId, out dataset)) {
                if (!dataset.InProgressTimeStep.HasValue) {
                    dataset.StartAddTimeStep(e.PlaneLocation.TimeStep);
                }
                try {
                    dataset.AddPlaneInTimeStep(e.PlaneLocation, e.SourceFileName, e.ThumbnailFileName);
                }
                catch (FileWriteException exception) {
                    ExceptionReporter.Reporter.HandleException(exception, ExceptionStatus.Expected);
                    s_notificationHelper.Error(8002);
                    _errorSavingImagesOccurred = true;
                    AcquisitionManager.Manager.AcquisitionStatusMonitor.RequestCancel();
                }

                if (e.TimeStepCompleted) {
                    dataset.EndAddTimeStep(e.IsForDisplay);
                }
            }
            } finally {
                e.Release();
            }
        }

        /// <summary>
        /// The static flag keeps IsOperationRunning true while this runs. The finally block removes
        /// the token's mapping and clears the flag even if deleting, saving or raising the event
        /// throws.
        /// </summary>
        private void _HandleAcquisitionCompleteEvent(object sender, AcquisitionCompleteEventArgs e) {
            s_iAcquisitionCompletionInProcess = true;
            try {
                IDataset dataset;
                if (_acquisitionDatasets.TryGetValue(e.AcquisitionId, out dataset)) {
                    ExperimentBase experiment = ApplicationLogic.ExperimentComponent.ActiveExperiment;
                    int? timeStep = dataset.InProgressTimeStep;
                    // Cancelling in the middle of a time step rolls that partial step back. For
                    // example, if it is cancelled during step 2 after steps 0 and 1 were
                    // completed, only the planes of steps 0 and 1 remain.
                    if (e.WasCanceled && timeStep.HasValue) {
                        dataset.RollbackTimeStep();
                        s_log.DebugFormat("Acquisition {0} was canceled during time step {1}", e.AcquisitionId, timeStep);
                    }

                    // A dataset with no planes, or one whose completion asks not to keep data, is
                    // deleted from the experiment. Otherwise it is added if it is missing, the
                    // protocol is written beside it and DatasetAcquired is raised.
                    if (dataset.NumberOfPlanesInDataset <= 0 || !e.KeepData) {
                        experiment.DeleteDataset(dataset);
                    }
                    else {
                        if (!experiment.Datasets.Contains(dataset)) {
                            experiment.AddDataset(dataset);
                        }
                        _SaveProtocolToDatasetDirectory(dataset, experiment);
                        DatasetAcquiredEventArgs args = new DatasetAcquiredEventArgs(e.AcquisitionId, dataset);
                        Action<DatasetAcquiredEventArgs> raiseDatasetAcquired = _RaiseDatasetAcquiredEvent;
                        // Invoke rather than BeginInvoke, so the finally block below runs only
                        // after the DatasetAcquired handlers have returned.
                        AppContext.Invoke(raiseDatasetAcquired, args);
                    }
                }
            } finally {
                _acquisitionDatasets.Remove(e.AcquisitionId);
                s_iAcquisitionCompletionInProcess = false;
            }
        }

        /// <summary>
        /// On every camera change the binning links are rebuilt first. AcquireStateAccess only
        /// constrains hardware installation while a camera is loaded. The channel list is then
        /// refilled from the new camera.
        /// </summary>
        private void _HandleActiveCameraChangedEvent(object sender, EventArgs e) {
            _SetupClientParameters();

            if (!AcquisitionManager.Manager.IsCameraLoaded) {
                HardwareInstallationStateAccess.RemoveModifiableDependencyOn(AcquireStateAccess);

            } else {
                HardwareInstallationStateAccess.AddModifiableDependencyOn(AcquireStateAccess);
            }

            _UpdateChannelCollection();
        }

        private void _HandleCameraChannelCountChangedEvent(object sender, EventArgs e) {
            _UpdateChannelCollection();
        }

        /// <summary>
        /// Clears the names and refills them from the active camera. When the camera reports no
        /// channels the list stays empty and CurrentCameraChannel keeps its previous value.
        /// </summary>
        private void _UpdateChannelCollection() {
            CameraChannelNames.Clear();
            ICollection<string> cameraChannels = AcquisitionManager.Manager.ActiveCameraChannelNames;

            if (cameraChannels.Count > 0) {
                foreach (string channelDisplayName in cameraChannels) {
                    CameraChannelNames.Add(channelDisplayName);
                }
                CurrentCameraChannel.SetValue(AcquisitionManager.Manager.SelectedCameraChannel);
            }
        }

        /// <summary>
        /// Reacts only to the Available facet. Availability comes from the active stabilizer's
        /// continuous state access and is false when there is no stabilizer.
        /// </summary>
        void _HandleFocusStabilizerContinuousStateAccessChanged(Facets facets) {
            if (facets == Facets.Available) {
                _UpdateFocusStabilizerContinuousParameterProperties(_activeFocusStabilizer != null && _activeFocusStabilizer.FocusStabilizerSetting.ContinuousStateAccess.GetIsAvailable());
            }
        }

        void _HandleFocusStabilizerOneShotStateAccessChanged(Facets facets) {
            if (facets == Facets.Available) {
                var isAvailable = _activeFocusStabilizer != null && _activeFocusStabilizer.FocusStabilizerSetting.OneShotStateAccess.GetIsAvailable();
                _UpdateFocusStabilizerOneShotParameterProperties(isAvailable);
            }
        }

        /// <summary>
        /// The memorized-position commands and the enable/disable visibility are refreshed too,
        /// because both follow continuous-mode availability.
        /// </summary>
        private void _UpdateFocusStabilizerContinuousParameterProperties(bool isAvailable) {
            _UpdateParameterProperties(FocusStabilizerEnableContinuousAsynchronous, isAvailable);
            _UpdateParameterProperties(FocusStabilizerDisableContinuousAsynchronous, isAvailable);
            _UpdateParameterProperties(FocusStabilizerEnableContinuousSynchronous, isAvailable);
            _UpdateParameterProperties(FocusStabilizerDisableContinuousSynchronous, isAvailable);
            _HandleFocusStabilizerMemorizedPositionChanged(Facets.Available);
            FocusStabilizerContinuousState.SetIsVisible(isAvailable);
            FocusStabilizerContinuousStatusText.SetIsVisible(isAvailable);
            _UpdateEnableDisableContinuousState();
        }

        /// <summary>
        /// Shows and enables, or hides and disables, the four one-shot commands together.
        /// </summary>
        private void _UpdateFocusStabilizerOneShotParameterProperties(bool isAvailable) {
            _UpdateParameterProperties(FocusStabilizerRunOneShotAsynchronous, isAvailable);
            _UpdateParameterProperties(FocusStabilizerRunOneShotSynchronous, isAvailable);
            _UpdateParameterProperties(FocusStabilizerCalculateOneShotOffsetAsynchronous, isAvailable);
            _UpdateParameterProperties(FocusStabilizerCalculateOneShotOffsetSynchronous, isAvailable);
        }

        /// <summary>
        /// Visibility and availability are always set to the same value, so a parameter is never
        /// shown as unavailable, nor hidden while available.
        /// </summary>
        private static void _UpdateParameterProperties(ParameterBase parameter, bool isAvailable) {
            parameter.SetIsVisible(isAvailable);
            parameter.SetIsAvailable(isAvailable);
        }

        /// <summary>
        /// Mirrors the stabilizer's ContinuousIsOn into the local parameter and state string. It
        /// then re-evaluates which of enable and disable is shown. With no stabilizer this resolves
        /// to "off".
        /// </summary>
        void _HandleFocusStabilizerContinuousIsOnChanged(Facets facets) {
            if (facets == Facets.Value) {
                bool continuousIsOn = (_activeFocusStabilizer != null) && (_activeFocusStabilizer.ContinuousIsOn.GetValue());
                FocusStabilizerContinuousIsOn.SetValue(continuousIsOn);
                _UpdateEnableDisableContinuousState();
                string value = continuousIsOn ? UserStrings.FocusStabilizerContinuousStateOnDisplayName : UserStrings.FocusStabilizerContinuousStateOffDisplayName;
                FocusStabilizerContinuousState.SetValue(value);
            }
        }

        /// <summary>
        /// Copies whichever facet changed (value, availability or visibility) from the stabilizer's
        /// status text. Without a stabilizer that is an empty value, or false.
        /// </summary>
        void _HandleFocusStabilizerStatusTextChanged(Facets facets) {
            switch (facets) {
            case Facets.Value:
                var value = _activeFocusStabilizer != null ? _activeFocusStabilizer.ContinuousStatusText.GetValue() : string.Empty;
                FocusStabilizerContinuousStatusText.ForceSetValue(value);
                break;
            case Facets.Available:
                var isAvailable = (_activeFocusStabilizer != null && _activeFocusStabilizer.ContinuousStatusText.GetIsAvailable());
                FocusStabilizerContinuousStatusText.SetIsAvailable(isAvailable);
                break;
            case Facets.Visible:
                var isVisible = (_activeFocusStabilizer != null && _activeFocusStabilizer.ContinuousStatusText.GetIsVisible());
                FocusStabilizerContinuousStatusText.SetIsVisible(isVisible);
                break;
            }
        }

        /// <summary>
        /// The asynchronous enable command stands in for all four, because they are made available
        /// together. When available, only one of each enable/disable pair is visible: with
        /// continuous on, Disable shows and Enable hides; with it off, the reverse. When
        /// unavailable, all four are hidden.
        /// </summary>
        private void _UpdateEnableDisableContinuousState() {
            if (FocusStabilizerEnableContinuousAsynchronous.GetIsAvailable()) {
                var isContinuousEnabled = FocusStabilizerContinuousIsOn.GetValue();
                FocusStabilizerEnableContinuousAsynchronous.SetIsVisible(!isContinuousEnabled);
                FocusStabilizerDisableContinuousAsynchronous.SetIsVisible(isContinuousEnabled);
                FocusStabilizerEnableContinuousSynchronous.SetIsVisible(!isContinuousEnabled);
                FocusStabilizerDisableContinuousSynchronous.SetIsVisible(isContinuousEnabled);
            } else {
                FocusStabilizerEnableContinuousAsynchronous.SetIsVisible(false);
                FocusStabilizerDisableContinuousAsynchronous.SetIsVisible(false);
                FocusStabilizerEnableContinuousSynchronous.SetIsVisible(false);
                FocusStabilizerDisableContinuousSynchronous.SetIsVisible(false);
            }
        }

        /// <summary>
        /// Available toggles all four memorize/go-to commands together. Value only affects the
        /// asynchronous go-to, which is modifiable only when a non-empty memorized position exists.
        /// </summary>
        void _HandleFocusStabilizerMemorizedPositionChanged(Facets facets) {
            switch (facets) {
            case Facets.Available:
                var isAvailable = (_activeFocusStabilizer != null && _activeFocusStabilizer.FocusStabilizerSetting.MemorizedPosition.GetIsAvailable());
                _UpdateParameterProperties(FocusStabilizerGoToMemorizedPositionSynchronous, isAvailable);
                _UpdateParameterProperties(FocusStabilizerGoToMemorizedPositionAsynchronous, isAvailable);
                _UpdateParameterProperties(FocusStabilizerMemorizePositionSynchronous, isAvailable);
                _UpdateParameterProperties(FocusStabilizerMemorizePositionAsynchronous, isAvailable);
                break;
            case Facets.Value:
                var memorizedPosition = _activeFocusStabilizer != null ? _activeFocusStabilizer.FocusStabilizerSetting.MemorizedPosition.GetValue() : string.Empty;
                var isMemorizedPositionModifiable = !(string.IsNullOrEmpty(memorizedPosition));
                FocusStabilizerGoToMemorizedPositionAsynchronous.SetIsModifiable(isMemorizedPositionModifiable);
                break;
            }
        }

        /// <summary>
        /// Writes the protocol that is active when the acquisition completes, not necessarily the
        /// one it started with, into the dataset's directory under the fixed file name.
        /// </summary>
        private void _SaveProtocolToDatasetDirectory(INamedItem dataset, ExperimentBase activeExperiment) {
            string datasetPath = activeExperiment.GetPathToDataset(dataset.Name);
            string filePath = Path.Combine(datasetPath, _AcquisitionProtocolName);
            UemStorage.ExportParameterToDisk(ProtocolManager.ActiveProtocol, filePath);
        }

        #region Configuration list - Stage

        /// <summary>
        /// _isInUnstoppableState covers the whole installation, so IsOperationRunning is true and
        /// cancel is refused meanwhile. The finally block resets it even when installation throws.
        /// </summary>
        [SuppressMessage("Microsoft.Performance", "CA1822:MarkMembersAsStatic")]
        public void InstallSystemDevices() {
            try {
                _isInUnstoppableState = true;
                AcquisitionManager.Manager.InstallSystemDevices();
            } finally {
                _isInUnstoppableState = false;
            }
        }

        /// <summary>
        /// Same unstoppable bracketing as InstallSystemDevices, around device configuration.
        /// </summary>
        [SuppressMessage("Microsoft.Performance", "CA1822:MarkMembersAsStatic")]
        public void ConfigureDevices() {
            try {
                _isInUnstoppableState = true;
                AcquisitionManager.Manager.ConfigureDevices();
            } finally {
                _isInUnstoppableState = false;
            }
        }

        #endregion // Configuration list - Stage

        #region Configuration list - Acquisition

        /// <summary>
        /// The command argument must be the channel name as a string. Any other argument type is
        /// ignored.
        /// </summary>
        private static void _SnapSingleChannel(object obj) {
            string name = obj as string;

            if (name != null) {
                IAcquisitionProtocol protocol = AcquisitionManager.Manager.ProtocolManager.ActiveProtocol;
                protocol.ChannelSeries.SnapSingleChannel(name);
            }
        }

        /// <summary>
        /// Adds a channel to the active protocol's channel series. The argument is ignored.
        /// </summary>
        private static void _AddChannel(object obj) {
            AcquisitionManager.Manager.ProtocolManager.ActiveProtocol.ChannelSeries.AddChannel();
        }

        /// <summary>
        /// Removes the channel named by the string argument. Non-string arguments do nothing.
        /// </summary>
        private static void _RemoveChannel(object obj) {
            string name = obj as string;

            if (name != null) {
                AcquisitionManager.Manager.ProtocolManager.ActiveProtocol.ChannelSeries.RemoveChannel(name);
            }
        }

        /// <summary>
        /// Exports the active protocol to the path given as a string argument. Non-string arguments
        /// do nothing.
        /// </summary>
        private static void _ExportProtocol(object obj) {
            string file = obj as string;

            if (file != null) {
                AcquisitionManager.Manager.ProtocolManager.Export(file);
            }
        }

        /// <summary>
        /// Imports the protocol file named by the string argument. Non-string arguments do nothing.
        /// </summary>
        private static void _ImportProtocol(object obj) {
            string file = obj as string;

            if (file != null) {
                AcquisitionManager.Manager.ProtocolManager.Import(file, true);
            }
        }

        /// <summary>
        /// The argument names the dimension whose device origin is reset to the current position.
        /// </summary>
        private static void _SetDeviceOriginToCurrentPosition(object obj) {
            string dimension = obj as string;
            if (dimension != null) {
                _StageSettings.SetDeviceOriginToCurrentPosition(dimension);
            }
        }

        /// <summary>
        /// Snap mode acquires all channels once, with no dataset mapping. Other modes go through
        /// BeginAcquisition. Save-path and read-only experiment failures become error
        /// notifications; an AcquisitionFailureException is reported only when its id is
        /// CameraDiskCouldNotWrite.
        /// </summary>
        private void _BeginAcquire(object obj) {
            try {
                if (AcquisitionManager.Manager.ProtocolManager.AcquisitionMode.GetValueAsEnum() == AcquisitionModeType.Snap) {
                    ApplicationLogic.SingleImageAcquisition.AcquireAllChannels();
                } else {
                    BeginAcquisition();
                }
            } catch (ExperimentSavePathWriteException e) {
                s_notificationHelper.Error(4011, e.Path);
                ExceptionReporter.Reporter.HandleException(e, ExceptionStatus.Expected);
            } catch (ExperimentFileNotWritableException e) {
                s_notificationHelper.Error(4013, e.Path);
                ExceptionReporter.Reporter.HandleException(e, ExceptionStatus.Expected);
            } catch (AcquisitionFailureException e) {
                if (e.Id == AcquisitionExceptionId.CameraDiskCouldNotWrite) {
                    ExceptionReporter.Reporter.HandleException(e, ExceptionStatus.Expected);
                    s_notificationHelper.Error(2301, e.Message);
                }
            }
        }

        /// <summary>
        /// Order matters: both writability checks run before anything changes, the protocol is
        /// prepared before a new experiment is created, and the dataset is mapped before
        /// BeginAcquire so that plane events for the new token find it. It returns that token.
        /// </summary>
        public int BeginAcquisition() {
            // Next time experiment folder will not be null - check whether we can save into it before saving
            string saveFolder;
            string loadedExperimentFile = null;
            // With no experiment loaded, the folder of the next experiment path is checked.
            // Otherwise the loaded experiment file's own folder is checked.
            if (ApplicationLogic.ExperimentComponent.ActiveExperiment == null) {
                var experimentPath = Experiment.NextExperimentFilePath.GetValue();
                saveFolder = Path.GetDirectoryName(experimentPath);
            } else {
                loadedExperimentFile = ApplicationLogic.ExperimentComponent.ActiveExperiment.FullPath;
                saveFolder = Path.GetDirectoryName(loadedExperimentFile);
            }

            // The next experiment needs to be able to be saved
            if (!FileUtilities.IsFolderWritable(saveFolder, ExceptionReporter.Reporter)) {
                throw new ExperimentSavePathWriteException("Unable to write to experiment save folder " + saveFolder + ".  Check system configuration.", saveFolder);
            }

            // The loaded experiment needs to be writable
            if (loadedExperimentFile != null && !FileUtilities.IsFileWritable(loadedExperimentFile, ExceptionReporter.Reporter)) {
                throw new ExperimentFileNotWritableException("Cannot acquire into loaded experiment because it is read-only: " + loadedExperimentFile, loadedExperimentFile);
            }

            // Prepare for acquisition
            AcquisitionManager manager = AcquisitionManager.Manager;
            manager.ProtocolManager.PrepareForAcquire();
            if (ApplicationLogic.ExperimentComponent.ActiveExperiment == null) {
                ApplicationLogic.ExperimentComponent.CreateNewExperiment();
            }

            int acquisitionId = OperationTokenService.GetNextToken();

            // The cast yields null if creation failed or if the active experiment is not an
            // Experiment. Both cases stop the acquisition before a token is mapped.
            Experiment activeExperiment = ApplicationLogic.ExperimentComponent.ActiveExperiment as Experiment;
            if (activeExperiment == null) {
                throw new LogicFailureException("Could not create new experiment for acquisition.");
            }
            // The dataset's channel list, Z step count and stage step count come from the protocol
            // manager's view of the acquisition about to start.
            var datasetChannelList = ProtocolManager.AcquiredDatasetChannelList;
            var zstepCount = ProtocolManager.AcquiredDatasetZStepCount;
            var stageStepCount = ProtocolManager.AcquiredDatasetStageStepCount;
            var addToDisplayAsAcquired = !ProtocolManager.IsDisplayUpdateDisabled;
            IDataset dbDataset = activeExperiment.CreateNewDataset(datasetChannelList, zstepCount, stageStepCount, addToDisplayAsAcquired, false);
            // Indexer assignment, so a reused token replaces its old mapping instead of throwing.
            _acquisitionDatasets[acquisitionId] = dbDataset;
            // Cleared for each run so that a write failure in an earlier acquisition does not drop
            // this run's planes.
            _errorSavingImagesOccurred = false;
            manager.ProtocolManager.BeginAcquire(acquisitionId);
            return acquisitionId;
        }

        // Immediate operation
        private static void _RequestPause(object obj) {
            AcquisitionStatusMonitor acquisitionStatusMonitor = AcquisitionManager.Manager.AcquisitionStatusMonitor;
            acquisitionStatusMonitor.RequestPause();
        }

        // Immediate operation
        private static void _RequestResume(object obj) {
            AcquisitionStatusMonitor acquisitionStatusMonitor = AcquisitionManager.Manager.AcquisitionStatusMonitor;
            acquisitionStatusMonitor.RequestResume();
        }

        // Immediate operation
        private static void _RequestCancel(object obj) {
            // Freezes the acquisition while the confirmation dialog is open, with No as the
            // default. Yes turns the freeze into a cancel; anything else thaws it.
            AcquisitionStatusMonitor acquisitionStatusMonitor = AcquisitionManager.Manager.AcquisitionStatusMonitor;
            acquisitionStatusMonitor.RequestFreeze();
            var result = QueryUser.DisplayYesNoDialog(UserStrings.CancelAcquisitionMessageBoxText, BelleRo.Utilities.Core.DialogResult.No);
            if (result == BelleRo.Utilities.Core.DialogResult.Yes) {
                acquisitionStatusMonitor.RequestCancel();
            }
            else {
                acquisitionStatusMonitor.Thaw();
            }
        }

        /// <summary>
        /// Cancels immediately, with no confirmation and no freeze.
        /// </summary>
        private static void _StopAcquisition(object obj) {
            AcquisitionManager manager = AcquisitionManager.Manager;
            manager.AcquisitionStatusMonitor.RequestCancel();
        }

        /// <summary>
        /// Silently does nothing when no mouse-wheel device settings exist.
        /// </summary>
        internal void RouteMouseWheelMovementToDevice(double scrollLines) {
            var deviceSettings = MouseWheelControlDeviceSettings;
            if (deviceSettings != null) {
                deviceSettings.RouteMouseWheelMovementToDevice(scrollLines);
            }
        }

        #endregion // Configuration list - Acquisition

        #region Implementation of IStoppableOperation

        /// <summary>
        /// Running is reported when the monitor is active and not in live mode, or while a
        /// completion is being processed. Otherwise it falls back to _isInUnstoppableState. For
        /// example, while idle it is false, during a camera switch it is true, and during a live
        /// view with no hardware work it is false.
        /// </summary>
        public bool IsOperationRunning {
            get {
                AcquisitionStatusMonitor monitor = AcquisitionManager.Manager.AcquisitionStatusMonitor;

                // If acquisition control is inactive or in "live" mode, the operation is not running
                if ((monitor.IsStatusInactive || monitor.IsInLiveMode) &&
                    !s_iAcquisitionCompletionInProcess)
                {
                    return _isInUnstoppableState;
                }
                
                return true;
            }
        }

        /// <summary>
        /// Cancellation is refused only while hardware work that must not be interrupted is
        /// running.
        /// </summary>
        public bool AllowOperationToBeCanceled {
            get {
                return !_isInUnstoppableState;
            }
        }

        /// <summary>
        /// Chooses the message matching the same unstoppable flag used for cancellation.
        /// </summary>
        public string OperationDescription {
            get {
                return (_isInUnstoppableState
                            ? UserStrings.AcquisitionUnstoppableHardwareOperationIsRunning
                            : UserStrings.AcquisitionOperationIsRunning);
            }
        }

        /// <summary>
        /// Requests a cancel from the monitor without checking AllowOperationToBeCanceled. Callers
        /// are expected to check first.
        /// </summary>
        public void CancelOperation() {
            AcquisitionStatusMonitor monitor = AcquisitionManager.Manager.AcquisitionStatusMonitor;
            monitor.RequestCancel();
        }

        public bool IsOperationCancelSupported {
            get {
                return !_isInUnstoppableState;
            }
        }

        /// <summary>
        /// Publishes Running or Idle from IsOperationRunning. It is called on each Value change of
        /// the acquisition status.
        /// </summary>
        private void _RaiseOperationStateChanged() {
            GlobalEvents.PublishUI<StoppableOperationStateChanged, OperationStateChangedParameters>(new OperationStateChangedParameters("Acquisition", IsOperationRunning ? OperationState.Running : OperationState.Idle));
        }

        #endregion

        #region Framework API

        /// <summary>
        /// Order matters. The dataset map and manager come first, then stored settings, so the
        /// hardware profile loads with them. After that, ProtocolManager and the gates are created
        /// before any command depends on them, then the camera loads, queue limits are pushed,
        /// tracked configuration is loaded, and events are subscribed last. It throws if called
        /// while already active.
        /// </summary>
        public void Initialize(CompositionContainer container) {
            s_log.Info("AcquisitionComponent: Initialization");
            if (IsComponentActive) {
                throw new LogicFailureException("The AcquisitionComponent should not be initialized multiple times.");
            }

            // Created before any event subscription, because the plane and completion handlers
            // read it.
            _acquisitionDatasets = new Dictionary<int, IDataset>();
			
            // Initialize acquisition object model and hide unsupported features
            AcquisitionManager acqManager = AcquisitionManager.Manager;
            acqManager.Initialize();

            // Initialize acquisition settings
            if (UemStorage.IsInitialized) {
                // Loaded before _LoadHardwareProfile because that method compares these stored
                // paths with the manager's.
                UemStorage.LoadAndTrackConfiguration(Settings, true);
            }
            _LoadHardwareProfile(ExceptionHandling.ReportExceptionAsNotification);

            IsComponentActive = true;
            s_log.Info("AcquisitionComponent: Initialization complete");

            // Set the properties after initialization is complete
            ProtocolManager = acqManager.ProtocolManager;
            _acquisitionStatusMonitor = acqManager.AcquisitionStatusMonitor;

            AcquireStateAccess = StateAccessParameter.Create(this, _AcquireStateAccessParameterId);
            // Every Value change of the monitor's status runs _AcquisitionProtocolStatusChanged,
            // which recomputes all the gates.
            AcquireStateAccess.AddDependencyOn(_acquisitionStatusMonitor.Status, _AcquisitionProtocolStatusChanged);

            SnapStateAccess = StateAccessParameter.Create(this, _SnapStateAccessParameterId);
            // Initial value only. The status handler later recomputes it from the monitor as well.
            SnapStateAccess.SetIsModifiable(!ApplicationLogic.IsOffline);

            DeviceControlStateAccess = StateAccessParameter.Create(this, _DeviceControlStateAccessParameterId);
            ImageAutofocusControlStateAccess = StateAccessParameter.Create(this, "ImageAutofocusControlStateAccess");
            // Autofocus needs both general device control and a usable autofocus Z motor.
            ImageAutofocusControlStateAccess.AddModifiableDependencyOn(DeviceControlStateAccess);
            ImageAutofocusControlStateAccess.AddModifiableDependencyOn(acqManager.AutofocusZMotor);

            HardwareInstallationStateAccess = StateAccessParameter.Create(this, _HardwareInstallationStateAccessParameterId);

            _RequestPauseStateAccess = StateAccessParameter.Create(this, _RequestPauseStateAccessParameterId);
            _RequestResumeStateAccess = StateAccessParameter.Create(this, _RequestResumeStateAccessParameterId);
            _RequestCancelStateAccess = StateAccessParameter.Create(this, _RequestCancelStateAccessParameterId);
            _RequestCancelAutofocusAccess = StateAccessParameter.Create(this, _RequestCancelAutofocusAccessId);
            _RequestCancelAutoExposeAccess = StateAccessParameter.Create(this, _RequestCancelAutoExposeAccessId);

            FrapCalibrationSettings = new FrapCalibrationSettings();
            // The calibration runner receives _FindPointInImage as its spot finder.
            FrapCalibrationRunner = new FrapCalibrationRunner(_FindPointInImage);

            AddChannel = CommandParameter.Create(
                this,
                "AddChannel",
                UserStrings.AcquisitionAddChannel,
                UserStrings.AcquisitionAddChannelDescription,
                _AddChannel);

            // Channel edits are allowed only while an acquisition could be started, so the channel
            // list cannot change mid-run.
            AddChannel.AddModifiableDependencyOn(AcquireStateAccess);

            RemoveChannel = CommandParameter.Create(
                this,
                "RemoveChannel",
                UserStrings.AcquisitionRemoveChannel,
                UserStrings.AcquisitionRemoveChannelDescription,
                _RemoveChannel);
            RemoveChannel.AddModifiableDependencyOn(AcquireStateAccess);

            RunImageAutofocus = CommandParameter.Create(
                this,
                _RunImageAutofocusId,
                UserStrings.RunAutoFocusDisplayName,
                UserStrings.RunAutoFocusDescription,
                _RunAutofocus);
            // Gated by the image-autofocus gate, not by AcquireStateAccess.
            RunImageAutofocus.AddModifiableDependencyOn(ImageAutofocusControlStateAccess);

            RequestCancelImageAutofocus = CommandParameter.Create(
                this,
                _RequestCancelImageAutofocusId,
                UserStrings.CancelAutofocusDisplayName,
                UserStrings.CancelAutofocusDescription,
                _RequestCancelAutofocus);
            RequestCancelImageAutofocus.AddModifiableDependencyOn(_RequestCancelAutofocusAccess);

            // The focus stabilizer commands are created without gates here. _ActivationHandler
            // attaches their gates to the active protocol's stabilizer settings.
            FocusStabilizerRunOneShotAsynchronous = CommandParameter.Create(
                this,
                _FocusStabilizerRunOneShotAsynchronousId, 
                UserStrings.FocusStabilizerRunOneShotDisplayName,
                UserStrings.FocusStabilizerRunOneShotDescription,
                _FocusStabilizerRunOneShotAsynchronous);

            FocusStabilizerCalculateOneShotOffsetAsynchronous = CommandParameter.Create(
                this,
                _FocusStabilizerCalculateOneShotOffsetAsynchronousId, 
                UserStrings.FocusStabilizerCalculateOneShotOffsetDisplayName,
                UserStrings.FocusStabilizerCalculateOneShotOffsetDescription,
                _FocusStabilizerCalculateOneShotOffsetAsynchronous);

            FocusStabilizerRunOneShotSynchronous = CommandParameter.Create(
                this,
                _FocusStabilizerRunOneShotSynchronousId, 
                UserStrings.FocusStabilizerRunOneShotDisplayName,
                UserStrings.FocusStabilizerRunOneShotDescription,
                _FocusStabilizerRunOneShotSynchronous);

            FocusStabilizerCalculateOneShotOffsetSynchronous = CommandParameter.Create(
                this,
                _FocusStabilizerCalculateOneShotOffsetSynchronousId, 
                UserStrings.FocusStabilizerCalculateOneShotOffsetDisplayName,
                UserStrings.FocusStabilizerCalculateOneShotOffsetDescription,
                _FocusStabilizerCalculateOneShotOffsetSynchronous);

            FocusStabilizerEnableContinuousAsynchronous = CommandParameter.Create(
                this,
                _FocusStabilizerEnableContinuousAsynchronousId, 
                UserStrings.FocusStabilizerEnableContinuousDisplayName,
                UserStrings.FocusStabilizerEnableContinuousDescription,
                _FocusStabilizerEnableContinuousAsynchronous);

            FocusStabilizerDisableContinuousAsynchronous = CommandParameter.Create(
                this,
                _FocusStabilizerDisableContinuousAsynchronousId, 
                UserStrings.FocusStabilizerDisableContinuousDisplayName,
                UserStrings.FocusStabilizerDisableContinuousDescription,
                _FocusStabilizerDisableContinuousAsynchronous);

            FocusStabilizerEnableContinuousSynchronous = CommandParameter.Create(
                this,
                _FocusStabilizerEnableContinuousSynchronousId, 
                UserStrings.FocusStabilizerEnableContinuousDisplayName,
                UserStrings.FocusStabilizerEnableContinuousDescription,
                _FocusStabilizerEnableContinuousSynchronous);

            FocusStabilizerDisableContinuousSynchronous = CommandParameter.Create(
                this,
                _FocusStabilizerDisableContinuousSynchronousId, 
                UserStrings.FocusStabilizerDisableContinuousDisplayName,
                UserStrings.FocusStabilizerDisableContinuousDescription,
                _FocusStabilizerDisableContinuousSynchronous);

            FocusStabilizerMemorizePositionSynchronous = CommandParameter.Create(
                this,
                _FocusStabilizerMemorizePositionSynchronousId, 
                UserStrings.FocusStabilizerMemorizePositionDisplayName,
                UserStrings.FocusStabilizerMemorizePositionDescription,
                _FocusStabilizerMemorizePositionSynchronous);

            FocusStabilizerMemorizePositionAsynchronous = CommandParameter.Create(
                this,
                _FocusStabilizerMemorizePositionAsynchronousId, 
                UserStrings.FocusStabilizerMemorizePositionDisplayName,
                UserStrings.FocusStabilizerMemorizePositionDescription,
                _FocusStabilizerMemorizePositionAsynchronous);

            FocusStabilizerGoToMemorizedPositionSynchronous = CommandParameter.Create(
                this,
                _FocusStabilizerGoToMemorizedPositionSynchronousId, 
                UserStrings.FocusStabilizerGoToMemorizedPositionDisplayName,
                UserStrings.FocusStabilizerGoToMemorizedPositionDescription,
                _FocusStabilizerGoToMemorizedPositionSynchronous);

            FocusStabilizerGoToMemorizedPositionAsynchronous = CommandParameter.Create(
                this,
                _FocusStabilizerGoToMemorizedPositionAsynchronousId, 
                UserStrings.FocusStabilizerGoToMemorizedPositionDisplayName,
                UserStrings.FocusStabilizerGoToMemorizedPositionDescription,
                _FocusStabilizerGoToMemorizedPositionAsynchronous);

            FocusStabilizerFindContinuousOffsetSynchronous = CommandParameter.Create(
                this,
                _FocusStabilizerFindContinuousOffsetSynchronousId, 
                UserStrings.FocusStabilizerFindContinuousOffsetDisplayName,
                UserStrings.FocusStabilizerFindContinuousOffsetDescription,
                _FocusStabilizerFindContinuousOffsetSynchronous);

            FocusStabilizerFindContinuousOffsetAsynchronous = CommandParameter.Create(
                this,
                _FocusStabilizerFindContinuousOffsetAsynchronousId, 
                UserStrings.FocusStabilizerFindContinuousOffsetDisplayName,
                UserStrings.FocusStabilizerFindContinuousOffsetDescription,
                _FocusStabilizerFindContinuousOffsetAsynchronous);

            // Starts as the "off" display string, matching FocusStabilizerContinuousIsOn's initial
            // false.
            FocusStabilizerContinuousState = ValueParameter<string>.Create(
                this,
                _FocusStabilizerContinuousStateId,
                UserStrings.FocusStabilizerContinuousStateDisplayName,
                UserStrings.FocusStabilizerContinuousStateDescription,
                UserStrings.FocusStabilizerContinuousStateOffDisplayName);

            FocusStabilizerContinuousIsOn = ValueParameter<bool>.Create(
                this,
                _FocusStabilizerContinuousIsOnId,
                UserStrings.FocusStabilizerContinuousIsOnDisplayName,
                UserStrings.FocusStabilizerContinuousIsOnDescription,
                false);

            FocusStabilizerContinuousStatusText = ValueParameter<string>.Create(
                this,
                _FocusStabilizerStatusStringId,
                UserStrings.FocusStabilizerStatusTextDisplayName,
                UserStrings.FocusStabilizerStatusTextDescription,
                string.Empty);

            //
            // Setup Commands
            //
            AutoExposeCommand = CommandParameter.Create(
                this,
                _AutoExposeCommandId,
                UserStrings.AutoExposeCommandDisplayName,
                UserStrings.AutoExposeCommandDescription,
                _AutoExposeCommand);

            // The camera-side commands below depend on SnapStateAccess, so they lock together
            // whenever snapping is not allowed.
            AutoExposeCommand.AddModifiableDependencyOn(SnapStateAccess);

            Binning = ValueParameter<double>.Create(
                this,
                _BinningParameterName,
                UserStrings.AcquisitionCameraBinningDisplayName,
                UserStrings.AcquisitionCameraBinningDescription,
                Facets.Available | Facets.Visible | Facets.Modifiable,
                1.0);
            Binning.AddModifiableDependencyOn(SnapStateAccess);

            LiveBinning = ValueParameter<double>.Create(
                this,
                _LiveBinningParameterName,
                UserStrings.AcquisitionCameraLiveBinningDisplayName,
                UserStrings.AcquisitionCameraLiveBinningDescription,
                Facets.Available | Facets.Visible | Facets.Modifiable,
                1.0);
            LiveBinning.AddModifiableDependencyOn(SnapStateAccess);

            SnapFrameCommand = CommandParameter.Create(
                this,
                _SnapParameterName,
                UserStrings.AcquisitionCameraSnapDisplayName,
                UserStrings.AcquisitionCameraSnapDescription,
                _SnapFrame);
            SnapFrameCommand.AddModifiableDependencyOn(SnapStateAccess);

            // Created visible and modifiable, with empty strings. _SetupClientParameters then sets
            // its availability from the loaded camera.
            CameraResetCommand = CommandParameter.Create(
                this,
                _CameraResetCommandId,
                string.Empty,
                string.Empty,
                _CameraReset,
                Facets.Available | Facets.Visible | Facets.Modifiable);

            CameraResetButtonDisplayName = ValueParameter<string>.Create(
                this,
                _CameraResetButtonDisplayNameId,
                string.Empty,
                string.Empty,
                string.Empty);

            CameraResetButtonDescription = ValueParameter<string>.Create(
                this,
                "cameraResetButtonDescriptionId",
                string.Empty,
                string.Empty,
                string.Empty);

            ToggleLiveModeCommand = CommandParameter.Create(
                this,
                _ToggleLiveParameterName,
                UserStrings.AcquisitionCameraToggleLiveDisplayName,
                UserStrings.AcquisitionCameraToggleLiveDescription,
                _ToggleLiveMode);
            ToggleLiveModeCommand.AddModifiableDependencyOn(SnapStateAccess);

            RequestAutoExposeCancelCommand = CommandParameter.Create(
                this,
                _RequestAutoExposeCancelCommandId,
                UserStrings.AutoExposeCancelDisplayName, 
                UserStrings.AutoExposeCancelDescription,
                _RequestAutoExposeCancel); 
            RequestAutoExposeCancelCommand.AddModifiableDependencyOn(_RequestCancelAutoExposeAccess);

            // Shared runner object. Cancel requests go to the same runner that started
            // auto-expose.
            _AutoExposeRunner = AutoExposeRunner.AutoExpose;

            SnapSingleChannel = CommandParameter.Create(
                this,
                "SnapSingleChannel",
                UserStrings.AcquisitionChannelSnap,
                UserStrings.AcquisitionChannelSnapDescription,
                _SnapSingleChannel);
            SnapSingleChannel.AddModifiableDependencyOn(SnapStateAccess);

            // A display string whose value and display name are both the channel group title.
            ChannelGroupDisplayStrings = ValueParameter<string>.Create(this, "ChannelGroupDisplayStrings", UserStrings.AcquisitionChannelGroupTitle, UserStrings.AcquisitionChannelGroupDescription, UserStrings.AcquisitionChannelGroupTitle);
            ExportProtocol = CommandParameter.Create(this, "ExportProtocol", UserStrings.AcquisitionExportProtocol, UserStrings.AcquisitionExportProtocolDescription, _ExportProtocol);
            ExportProtocol.AddModifiableDependencyOn(AcquireStateAccess);
            ImportProtocol = CommandParameter.Create(this, "ImportProtocol", UserStrings.AcquisitionImportProtocol, UserStrings.AcquisitionImportProtocolDescription, _ImportProtocol);
            ImportProtocol.AddModifiableDependencyOn(AcquireStateAccess);

            // The dialog-based export and import commands only pick a path and then execute
            // ExportProtocol or ImportProtocol, so both routes run the same code.
            ExportAcquisitionProtocolWithFileSelection = CommandParameter.Create(this, "ExportAcquisitionProtocolWithFileSelection", UserStrings.AcquisitionExportProtocol, UserStrings.AcquisitionExportProtocolDescription, _ExportAcquisitionProtocolWithFileSelectionCommand);
            ExportAcquisitionProtocolWithFileSelection.AddModifiableDependencyOn(AcquireStateAccess);
            ImportAcquisitionProtocolWithFileSelection = CommandParameter.Create(this, "ImportAcquisitionProtocolWithFileSelection", UserStrings.AcquisitionImportProtocol, UserStrings.AcquisitionImportProtocolDescription, _ImportAcquisitionProtocolWithFileSelectionCommand);
            ImportAcquisitionProtocolWithFileSelection.AddModifiableDependencyOn(AcquireStateAccess);

            // Hidden until _SyncCollectBackgroundsVisibility ties its visibility to background
            // correction availability.
            CollectBackgrounds = CommandParameter.Create(this, "CollectBackgroundsForAcquisitionProtocol", UserStrings.CollectBackgroundsDisplayName, UserStrings.CollectBackgroundsDescription, _CollectBackgrounds);
            CollectBackgrounds.SetIsVisible(false);

            SetDeviceOriginToCurrentPosition = CommandParameter.Create(
                this,
                "SetDeviceOriginToCurrentPosition", 
                UserStrings.SetDeviceOriginToCurrentPositionDisplayName,
                UserStrings.SetDeviceOriginToCurrentPositionDescription,
                _SetDeviceOriginToCurrentPosition);
            SetDeviceOriginToCurrentPosition.AddModifiableDependencyOn(HardwareInstallationStateAccess);

            // Protocol switches call _ActivationHandler and _DeactivationHandler from here on.
            ProtocolManager.RegisterActivationDelegates(_ActivationHandler, _DeactivationHandler);

            TimeSeries = acqManager.ProtocolManager.ActiveProtocol.TimeSeries;
            // TimeSeries also depends on SnapStateAccess for its snap-related part. ZSeries below
            // has only the acquire dependency.
            TimeSeries.AcquireStateAccess.AddModifiableDependencyOn(AcquireStateAccess);
            TimeSeries.SnapStateAccess.AddModifiableDependencyOn(SnapStateAccess);

            ZSeries = acqManager.ProtocolManager.ActiveProtocol.ZSeries;
            ZSeries.AcquireStateAccess.AddModifiableDependencyOn(AcquireStateAccess);

            StageSeries = acqManager.ProtocolManager.ActiveProtocol.StageSeries;
            StageSeries.AcquireStateAccess.AddModifiableDependencyOn(AcquireStateAccess);
            StageSeries.SnapStateAccess.AddModifiableDependencyOn(SnapStateAccess);

            ProtocolActionsSetting = acqManager.ProtocolManager.ActiveProtocol.ProtocolActionsSetting;
            ProtocolActionsSetting.SnapStateAccess.AddModifiableDependencyOn(SnapStateAccess);

            IsMouseWheelLocked.AddModifiableDependencyOn(SnapStateAccess);
            IsMouseWheelLocked.AddModifiableDependencyOn(DeviceControlStateAccess);

            ChannelSeries channels = acqManager.ProtocolManager.ActiveProtocol.ChannelSeries;
            channels.SnapStateAccess.AddModifiableDependencyOn(SnapStateAccess);
            // Position parameters for X, Y, Z and Z2 are movable only while device control is
            // allowed.
            acqManager.ActiveXPosition.AddModifiableDependencyOn(DeviceControlStateAccess);
            acqManager.ActiveYPosition.AddModifiableDependencyOn(DeviceControlStateAccess);
            acqManager.ActiveZPosition.AddModifiableDependencyOn(DeviceControlStateAccess);
            acqManager.ActiveZ2Position.AddModifiableDependencyOn(DeviceControlStateAccess);

            // Motor assignments cannot change while an acquisition cannot be started, for example
            // during a run.
            _StageSettings.XMotorCollection.AddModifiableDependencyOn(AcquireStateAccess);
            _StageSettings.YMotorCollection.AddModifiableDependencyOn(AcquireStateAccess);
            _StageSettings.Z1MotorCollection.AddModifiableDependencyOn(AcquireStateAccess);
            _StageSettings.Z2MotorCollection.AddModifiableDependencyOn(AcquireStateAccess);
            _StageSettings.AutofocusZMotorSelector.AddModifiableDependencyOn(AcquireStateAccess);
            _StageSettings.ZSeriesZMotorSelector.AddModifiableDependencyOn(AcquireStateAccess);
            _StageSettings.TravelOffsetZMotorSelector.AddModifiableDependencyOn(AcquireStateAccess);

            HighSpeedAcquisitionSettings highSpeedSettings = acqManager.ProtocolManager.HighSpeedAcquisitionSettings;
            highSpeedSettings.AcquireStateAccess.AddModifiableDependencyOn(AcquireStateAccess);

            IlluminationSettings = acqManager.IlluminationSettingCollection;
            // Starts empty and is filled by _UpdateIlluminationNames in _SubscribeToEvents.
            IlluminationSettingNames = new ObservableCollection<string>();

            MagnificationSettings = acqManager.MagnificationSettingCollection;

            HardwareSettings = acqManager.HardwareSettingCollection;

            Acquire = CommandParameter.Create(
                this,
                _AcquireParameterId,
                UserStrings.AcquireDisplayName,
                UserStrings.AcquireDescription,
                _BeginAcquire);
            // The main Acquire command is gated only by AcquireStateAccess.
            Acquire.AddModifiableDependencyOn(AcquireStateAccess);

            RequestPause = CommandParameter.Create(
                this,
                _RequestPauseParameterId,
                UserStrings.RequestPauseDisplayName,
                UserStrings.RequestPauseDescription,
                _RequestPause);
            RequestPause.AddModifiableDependencyOn(_RequestPauseStateAccess);

            RequestResume = CommandParameter.Create(
                this,
                _RequestResumeParameterId,
                UserStrings.RequestResumeDisplayName,
                UserStrings.RequestResumeDescription,
                _RequestResume);
            RequestResume.AddModifiableDependencyOn(_RequestResumeStateAccess);

            RequestCancel = CommandParameter.Create(
                this,
                _RequestCancelParameterId,
                UserStrings.RequestCancelDisplayName,
                UserStrings.RequestCancelDescription,
                _RequestCancel);
            RequestCancel.AddModifiableDependencyOn(_RequestCancelStateAccess);

            StopAcquisition = CommandParameter.Create(
                this,
                _StopAcquisitionParameterId,
                UserStrings.StopAcquisitionDisplayName,
                UserStrings.StopAcquisitionDescription,
                _StopAcquisition);
            // Stop shares the cancel gate with RequestCancel. The status handler swaps which of
            // Acquire and Stop is visible.
            StopAcquisition.AddModifiableDependencyOn(_RequestCancelStateAccess);

            Pulse = CommandParameter.Create(
                this, 
                "FrapPulse",
                UserStrings.FrapPulseDisplayName,
                UserStrings.FrapPulseDescription,
                _RunPulse);
            // Pulse depends on two gates: the FRAP pulse state access and AcquireStateAccess.
            Pulse.AddModifiableDependencyOn(acqManager.Frap.FrapPulseStateAccess);
            Pulse.AddModifiableDependencyOn(AcquireStateAccess);

            // Links binning to the camera that is current, if any, before the configured camera is
            // loaded below.
            _SetupClientParameters();
            CameraChannelNames = new ObservableCollection<string>();

            _LoadCamera(ExceptionHandling.ReportExceptionAsNotification);

            // Pushes the current queue limits once, because the PropertyChanged subscriptions that
            // keep them updated are only added in _SubscribeToEvents.
            _HandleSaveImagesQueueMaximumMemoryUsageMBChanged(null, new PropertyChangedEventArgs("Value"));
            _HandleSaveImagesQueueMaximumNumberOfTimeStepsChanged(null, new PropertyChangedEventArgs("Value"));

            // Load configuration data
            if (UemStorage.IsInitialized) {
                UemStorage.LoadAndTrackConfiguration(acqManager.Frap.FrapLaserCalibrationCollection, true);

                UemStorage.LoadAndTrackConfiguration(IlluminationSettings, true);
                UemStorage.LoadAndTrackConfiguration(MagnificationSettings, true);
                UemStorage.LoadAndTrackConfiguration(HardwareSettings, true);
                UemStorage.LoadAndTrackConfiguration(ProtocolManager, false);
                UemStorage.LoadAndTrackConfiguration(_StageSettings, true);
                UemStorage.LoadAndTrackConfiguration(MouseWheelControlDeviceSettings, true);
                UemStorage.LoadAndTrackConfiguration(FrapCalibrationSettings, true);
                UemStorage.LoadAndTrackConfiguration(PulseIlluminationSettingName, true);
                UemStorage.LoadAndTrackConfiguration(acqManager.Frap.FrapManagerSettings, true);
            }

            BackgroundCorrection = new BackgroundCorrection();

            // Subscribing last means no camera, collection or acquisition events reach the
            // handlers before all parameters exist.
            _SubscribeToEvents();
        }

        /// <summary>
        /// Allocates a 16-bit scratch image of the same size for the native morphology step.
        /// KeepAlive keeps both images reachable until the native call has returned, because only
        /// raw pixel pointers were handed to it.
        /// </summary>
        private unsafe bool _FindPointInImage(Pixels subtractedImage, out Point spotPosition) {
            var morphologicalImage = Pixels.Factory(subtractedImage.Width, subtractedImage.Height, 16 /*bitDepth*/);

            // The following method's out parameters are Lists. Since we pass it 'null' Lists, it will create them. 
            List<double> centroidsX = null;
            List<double> centroidsY = null;
            List<int>    areas      = null;

            AdvancedProcessingLibraryManager.MorphologyProcessingLibrary.FindLaserSpotCentroids(subtractedImage.PixelData.ToPointer(), subtractedImage.Width, subtractedImage.Height, subtractedImage.BitDepth, morphologicalImage.PixelData.ToPointer(), morphologicalImage.Width, morphologicalImage.Height, morphologicalImage.BitDepth, out centroidsX, out centroidsY, out areas);
            GC.KeepAlive(subtractedImage);
            GC.KeepAlive(morphologicalImage);

            return _GetValidLaserSpotCentroid(centroidsX, centroidsY, areas, out spotPosition);
        }

        // Checks if we found a single centroid, or one centroid at least 10x as large as the second largest
        private bool _GetValidLaserSpotCentroid(IList<double> centroidsX, IList<double> centroidsY, IList<int> areas, out Point spotPosition) {
            // Returns false with position (0,0) when no centroid qualifies. The out position is
            // the centroid plus 0.5 on each axis.
            bool retVal = false;
            spotPosition = new Point(0, 0);

            if (centroidsX.Count > 0) {
                if (centroidsX.Count == 1) {
                    // Centroid position is upper left at pixel (0, 0) so we need to add 0.5 pixel to get the center of that pixel, camera logic then converts pixels into microns
                    spotPosition.X = centroidsX[0] + 0.5;
                    spotPosition.Y = centroidsY[0] + 0.5;

                    retVal = true;
                } else {
                    // Find the 2 largest areas
                    int largest = 0;
                    int second = 0;
                    int largestIndex = 0;

                    // Single pass tracking the largest and second-largest area. ">=" lets a later
                    // equal area take the lead and pushes the old largest to second, so two equal
                    // non-zero areas are rejected. For example, areas [40, 3, 500] end with
                    // largest 500 at index 2 and second 40.
                    for (int index = 0; index < areas.Count; index++) {
                        if (areas[index] >= largest) {
                            second = largest;
                            largest = areas[index];
                            largestIndex = index;
                        } else if (areas[index] > second) {
                            second = areas[index];
                        }
                    }

                    // If the largest area is 10x the second largest, take our chances
                    if (largest >= (10 * second) && areas.Count < 100) {
                        // Centroid position is upper left at pixel (0, 0) so we need to add 0.5 pixel to get the center of that pixel, camera logic then converts pixels into microns
                        spotPosition.X = centroidsX[largestIndex] + 0.5;
                        spotPosition.Y = centroidsY[largestIndex] + 0.5;

                        retVal = true;
                    }
                }
            }

            return retVal;
        }

        #endregion // Framework API

        #region Illumination Settings Collection
        /// <summary>
        /// With add true, names not yet listed are added and each setting's name-change handler is
        /// attached. With add false, the names are removed and the handler detached. A name is
        /// listed at most once. It ends by refreshing the FRAP pulse illumination state access.
        /// </summary>
        private void _UpdateIlluminationNames(IEnumerable<object> settings, bool add) {
            // Update our collection
            foreach (IlluminationSetting setting in settings.OfType<IlluminationSetting>()) {
                string name = setting.Name.GetValue();

                // First remove unused / previous names
                if (!add) {
                    if (IlluminationSettingNames.Contains(name)) {
                        IlluminationSettingNames.Remove(name);
                    }
                    setting.Name.ValuePropertyChanged -= _HandleIlluminationNameChanged;
                }

                // Then add 
                if (add) {
                    if (!IlluminationSettingNames.Contains(name)) {
                        IlluminationSettingNames.Add(name);
                    }
                    setting.Name.ValuePropertyChanged += _HandleIlluminationNameChanged;
                }
            }

            var manager = AcquisitionManager.Manager;
            manager.Frap.UpdateFrapPulseIlluminationSettingStateAccess();
        }

        /// <summary>
        /// Only Add and Remove actions update the name list. Any other action only refreshes the
        /// FRAP pulse illumination state access.
        /// </summary>
        private void _HandleIlluminationCollectionChanged(object sender, NotifyCollectionChangedEventArgs e) {
            Collection<object> changedSettings = new Collection<object>();
            if (e.Action == NotifyCollectionChangedAction.Add) {
                foreach (IlluminationSetting setting in e.NewItems.OfType<IlluminationSetting>()) {
                    changedSettings.Add(setting);
                }
                _UpdateIlluminationNames(changedSettings, true);
            }
            if (e.Action == NotifyCollectionChangedAction.Remove) {
                foreach (IlluminationSetting setting in e.OldItems.OfType<IlluminationSetting>()) {
                    changedSettings.Add(setting);
                }
                _UpdateIlluminationNames(changedSettings, false);
            }

            // Update the state access for the frap pulse illumination
            var manager = AcquisitionManager.Manager;
            manager.Frap.UpdateFrapPulseIlluminationSettingStateAccess();
        }

        // Updates the illumination settings for when name changes
        private void _HandleIlluminationNameChanged(object sender, ValuePropertyChangedEventArgs e) {
            // Replaces the old name at the same index so the list keeps its order. If the old name
            // is not listed, nothing changes.
            int index = IlluminationSettingNames.IndexOf((string) e.OldValue);
            if (index >= 0) {
                IlluminationSettingNames.RemoveAt(index);
                IlluminationSettingNames.Insert(index, (string) e.NewValue); 
            }
        }
        #endregion // Illumination Settings Collection

        #region Frap Code

        /// <summary>
        /// When laser hardware becomes unavailable while in FRAP mode, the mode is forced to
        /// Multidimensional. The FRAP mode option is shown only if FRAP is licensed and the
        /// hardware is available, and the FRAP setup tab only if, in addition, FRAP is the current
        /// mode.
        /// </summary>
        internal void HandleLaserHardwareStateAccessChanged(object sender, PropertyChangedEventArgs e)
        {
            var acquisitionMode = ProtocolManager.AcquisitionMode;
            var laserHardwareStateAccess = AcquisitionManager.Manager.Frap.LaserHardwareStateAccess;

            // Override acquisition mode if there are configuration issues
            if (!laserHardwareStateAccess.GetIsAvailable() && 
                acquisitionMode.GetValueAsEnum() == AcquisitionModeType.Frap) {

                acquisitionMode.EnumValue = AcquisitionModeType.Multidimensional;
            }

            // Update the tabs
            var isFrapModeVisible = ApplicationLogic.IsFrapAvailable && laserHardwareStateAccess.GetIsAvailable();
            var isFrapSetupTabVisible = isFrapModeVisible && acquisitionMode.GetValueAsEnum() == AcquisitionModeType.Frap;

            ApplicationLogic.IsFrapModeVisible.SetIsVisible(isFrapModeVisible);
            ApplicationLogic.IsFrapModeVisible.SetIsModifiable(isFrapModeVisible);
            ApplicationLogic.FrapTabStateAccess.SetIsVisible(isFrapSetupTabVisible);
            ApplicationLogic.FrapTabStateAccess.SetIsModifiable(isFrapSetupTabVisible);
        }

        /// <summary>
        /// Does nothing when no FRAP runner can be obtained.
        /// </summary>
        private void _RunPulse(object obj) {
            var manager = AcquisitionManager.Manager;
            var frapRunner = manager.Frap.TryGetFrapRunner();

            if (frapRunner != null) {
                frapRunner.AsynchronousPulse();
            }
        }

        #endregion

        #region Experiment From File Browsing

        /// <summary>
        /// Uses the active protocol's file filter. A cancelled dialog exports nothing.
        /// </summary>
        private void _ExportAcquisitionProtocolWithFileSelectionCommand(object obj) {
            IAcquisitionProtocol activeProtocol = ProtocolManager.ActiveProtocol;
            SaveFileDialog saveFileDialog = new SaveFileDialog {
                Filter = activeProtocol.ProtocolFileFilter,
                SupportMultiDottedExtensions = true
            };
            if (saveFileDialog.ShowDialog() == System.Windows.Forms.DialogResult.OK) {
                var filePath = saveFileDialog.FileName;
                ExportProtocol.Execute(filePath);
            }
        }

        private void _ImportAcquisitionProtocolWithFileSelectionCommand(object obj) {
            // The four protocol types' extensions are filled into the filter format string in the
            // order multidimensional, interactive, high-speed, FRAP.
            var supportedFileTypes = string.Format(
                CultureInfo.CurrentCulture,
                UserStrings.AcquisitionProtocolFileFilter,
                ProtocolManager.MultidimensionalProtocol.ProtocolFileExtension,
                ProtocolManager.InteractiveProtocol.ProtocolFileExtension,
                ProtocolManager.HighSpeedAcquisitionRunner.ProtocolFileExtension,
                ProtocolManager.FrapProtocol.ProtocolFileExtension);
            OpenFileDialog openFileDialog = new OpenFileDialog { Filter = supportedFileTypes, SupportMultiDottedExtensions = true };
            if (openFileDialog.ShowDialog() == System.Windows.Forms.DialogResult.OK) {
                var filePath = openFileDialog.FileName;
                ImportProtocol.Execute(filePath);
            }
        }

        #endregion // Experiment From File Browsing

        /// <summary>
        /// Gathers the distinct illumination names used by the active protocol's channels, in order
        /// of first use, and collects a background for each. For example, channels lit by A, B, A
        /// collect backgrounds for [A, B].
        /// </summary>
        private void _CollectBackgrounds(object obj) {
            if (BackgroundCorrection != null) {
                var illuminationNames = new Collection<string>();
                var channelSettings = ProtocolManager.ActiveProtocol.ChannelSeries.ChannelSettingsCollection;
                foreach (var name in channelSettings.Select(channel => channel.IlluminationSetting.Name.GetValue()).Where(name => !illuminationNames.Contains(name))) {
                    illuminationNames.Add(name);
                }

                BackgroundCorrection.CollectSelectedBackgrounds(illuminationNames);
            }
        }

        #region Camera Configuration List

        /// <summary>
        /// Runs when the camera's binning changes. It copies the camera's modifiability and value
        /// into Binning.
        /// </summary>
        private void _HandleBinningChanged(Facets facets) {
            // If we do not have a client parameter, do nothing
            if (_clientBinning != null) {
                _SyncToClientParameter(Binning, _BinningParameterName);
            }
        }

        private void _HandleLiveBinningChanged(Facets facets) {
            // If we do not have a client parameter, do nothing
            if (_clientLiveBinning != null) {
                _SyncToClientParameter(LiveBinning, _LiveBinningParameterName);
            }
        }

        /// <summary>
        /// Copies modifiability first, then the value only if the display parameter is modifiable.
        /// Both are written only when they differ. With no camera loaded, the display parameter is
        /// just made non-modifiable.
        /// </summary>
        private static void _SyncToClientParameter(ValueParameter<double> displayParameter, string clientParameterName) {
            if (AcquisitionManager.Manager.IsCameraLoaded) {
                // Update display parameter
                var parameters = AcquisitionManager.Manager.GetCameraParameterCollection();

                // Update availability
                if (displayParameter.GetIsModifiable() != parameters[clientParameterName].GetIsModifiable()) {
                    displayParameter.SetIsModifiable(parameters[clientParameterName].GetIsModifiable());
                }

                // Update value if it has changed - we must not do this if the value has not changed, because it will fire events and we can nest events and loop forever
                if (displayParameter.GetIsModifiable() &&
                    displayParameter.GetValue() != (double)parameters[clientParameterName].Value) {
                    displayParameter.Value = parameters[clientParameterName].Value;
                }
            }
            else {
                if (displayParameter.GetIsModifiable()) {
                    displayParameter.SetIsModifiable(false);
                }
            }
        }

        /// <summary>
        /// Both sides of each old two-way binning link are removed before the new camera's
        /// parameters are linked, so a previous camera's parameters stop driving these displays. It
        /// ends by syncing both displays, which also locks them when no camera is loaded.
        /// </summary>
        private void _SetupClientParameters() {
            // Remove old dependencies if any
            if (_liveBinningClientParameter != null) {
                _liveBinningClientParameter.RemoveDependencyOn(LiveBinning);
                LiveBinning.RemoveDependencyOn(_liveBinningClientParameter);
                _liveBinningClientParameter = null;
            }

            if (_binningClientParameter != null) {
                _binningClientParameter.RemoveDependencyOn(Binning);
                Binning.RemoveDependencyOn(_binningClientParameter);
                _binningClientParameter = null;
            }

            if (AcquisitionManager.Manager.IsCameraLoaded) {
                var clientParameters = AcquisitionManager.Manager.GetCameraParameterCollection();
                
                _clientBinning = clientParameters[_BinningParameterName];
                // Two-way link: the display parameter follows the camera parameter through
                // _HandleBinningChanged, and the camera parameter follows the display through
                // _HandleClientBinningChanged.
                Binning.AddDependencyOn(_clientBinning, _HandleBinningChanged);
                clientParameters[_BinningParameterName].AddDependencyOn(Binning, _HandleClientBinningChanged);
                _binningClientParameter = clientParameters[_BinningParameterName];
                
                _clientLiveBinning = clientParameters[_LiveBinningParameterName];
                LiveBinning.AddDependencyOn(_clientLiveBinning, _HandleLiveBinningChanged);
                clientParameters[_LiveBinningParameterName].AddDependencyOn(LiveBinning, _HandleClientLiveBinningChanged);
                _liveBinningClientParameter = clientParameters[_LiveBinningParameterName];

                // Configure camera reset
                if (clientParameters.ContainsId("ResetEMGainProtection") && clientParameters["ResetEMGainProtection"].GetIsAvailable()) {
                    CameraResetCommand.SetIsAvailable(true);
                    CameraResetCommand.SetIsModifiable(true);
                    CameraResetButtonDisplayName.SetValue(clientParameters["ResetEMGainProtection"].DisplayName);
                    CameraResetButtonDescription.SetValue(clientParameters["ResetEMGainProtection"].Description);
                } else {
                    CameraResetCommand.SetIsAvailable(false);
                    CameraResetCommand.SetIsModifiable(false);
                }
            } else {
                CameraResetCommand.SetIsAvailable(false);
                CameraResetCommand.SetIsModifiable(false);
            }

            _SyncToClientParameter(Binning, _BinningParameterName);
            _SyncToClientParameter(LiveBinning, _LiveBinningParameterName);
        }

        // This is used to update the client parameter when the binning has changed
        private void _HandleClientBinningChanged(Facets facets) {
            // Pushes to the camera only on a Value change and only when the camera's value
            // differs. Together with the equality check in _SyncToClientParameter, this stops the
            // two-way link from echoing forever.
            if (facets == Facets.Value) {
                var value = Binning.GetValue();
                if (AcquisitionManager.Manager.IsCameraLoaded) {
                    var clientParameters = AcquisitionManager.Manager.GetCameraParameterCollection();
                    if (clientParameters.ContainsId(_BinningParameterName) && (double)clientParameters[_BinningParameterName].Value != value) {
                        clientParameters[_BinningParameterName].Value = value;
                    }
                }
            }
        }

        /// <summary>
        /// Pushes the live binning value to the camera whenever the camera has that parameter,
        /// without comparing the two values first.
        /// </summary>
        private void _HandleClientLiveBinningChanged(Facets facets) {
            if (facets == Facets.Value) {
                var value = LiveBinning.GetValue();
                if (AcquisitionManager.Manager.IsCameraLoaded) {
                    var clientParameters = AcquisitionManager.Manager.GetCameraParameterCollection();
                    if (clientParameters.ContainsId(_LiveBinningParameterName)) {
                        clientParameters[_LiveBinningParameterName].Value = value;
                    }
                }
            }
        }

        /// <summary>
        /// Chooses stop or start from the monitor's live-mode flag at the moment of the call.
        /// </summary>
        private static void _ToggleLiveMode(object obj) {
            var manager = AcquisitionManager.Manager;
            if (manager.AcquisitionStatusMonitor.IsInLiveMode) {
                _Live.StopLive();
            }
            else {
                _Live.StartLive();
            }
        }

        /// <summary>
        /// Starts an asynchronous single snap through the manager.
        /// </summary>
        private static void _SnapFrame(object arg) {
            var acqManager = AcquisitionManager.Manager;
            acqManager.AcquisitionSnap.AsynchronousSnap();
        }

        /// <summary>
        /// A cancel request is forwarded only while the monitor reports auto-expose as running.
        /// </summary>
        private void _RequestAutoExposeCancel(object obj) {
            if (_acquisitionStatusMonitor.IsAutoExposeRunning) {
                _AutoExposeRunner.RequestCancel();
            }
        }

        /// <summary>
        /// Uses the auto-expose settings of the channel currently selected in the active protocol.
        /// </summary>
        private void _AutoExposeCommand(object obj) {
            AutoExposeSetting autoExposeSetting = ProtocolManager.ActiveProtocol.ChannelSeries.ChannelSettingsCollection.SelectedParameter.AutoExposeSetting; 
            _AutoExposeRunner.AsynchronousAutoExpose(autoExposeSetting);
        }

        /// <summary>
        /// Stores the selected channel under the active camera's name, creating a persistent entry
        /// the first time that camera is seen. It does nothing when no camera is loaded.
        /// </summary>
        private void _SaveCameraChannelSelection() {
            // records the currently selected camera channel for the next time this 
            // camera is opened
            if (IsCameraLoaded) {
                
                var stuff = Settings.DefaultCameraChannels.Where(param => param.ID == ActiveCameraName);
                var defaultSettings = stuff.FirstOrDefault();
                if (defaultSettings != null) {
                    defaultSettings.SetValue(SelectedCameraChannel);
                } else {    
                    var newDefaultSetting = ValueParameter<int>.Create(null, ActiveCameraName, string.Empty, string.Empty, SelectedCameraChannel);
                    Settings.DefaultCameraChannels.Add(newDefaultSetting);
                    newDefaultSetting.SetIsPersistent(true);
                }
            }
        }

        /// <summary>
        /// Returns 0 when no channel was stored for that camera name.
        /// </summary>
        private int _GetDefaultCameraChannel(string cameraName) {
            var matchingSettings = Settings.DefaultCameraChannels.Where(param => param.ID == cameraName);
            var returnValue = 0;
            var defaultSettings = matchingSettings.FirstOrDefault();
            if (defaultSettings != null) {
                returnValue = defaultSettings.GetValue();
            }

            return returnValue;
        }

        /// <summary>
        /// Loads the profile, camera and scratch folder first. It then makes sure a "&lt; None
        /// &gt;" illumination and magnification entry exists at index 0 and selects it, and finally
        /// refreshes the gates, camera links, positions, stage origins and FRAP state from the
        /// loaded hardware.
        /// </summary>
        public void ApplyConfiguration(ExceptionHandling method) {
            _LoadHardwareProfile(method);
            _LoadCamera(method);
            _ApplyScratchFolderConfiguration(method);

            // Set selected items to "None" on lists - this is safe but setting the selection to
            // some other value prior to configuration being fully loaded
            HardwareSettings.SelectParameter(null);
            
            // Configure illumination settings - create a None option and set it as the selected hardware setting
            if (IlluminationSettings != null) {
                // The entry is inserted only when missing, so repeated calls do not add a second
                // "< None >".
                if (AcquisitionManager.Manager.GetIlluminationSettingByName("< None >") == null) {
                    var none = new IlluminationSetting("< None >");
                    IlluminationSettings.Insert(0, none); 
                }

                var noneIlluminationSetting = AcquisitionManager.Manager.GetIlluminationSettingByName("< None >");
                IlluminationSettings.SelectParameter(noneIlluminationSetting);
            }

            // Configure magnification settings - create a None option and set it as the selected hardware setting
            if (MagnificationSettings != null) {
                if (AcquisitionManager.Manager.GetMagnificationSettingByName("< None >") == null) {
                    var none = new MagnificationSetting("< None >");
                    MagnificationSettings.Insert(0, none);
                }
                
                var noneMagnificationSetting = AcquisitionManager.Manager.GetMagnificationSettingByName("< None >");
                if (noneMagnificationSetting != null) {
                    // The "< None >" magnification gets its own calibration units label.
                    noneMagnificationSetting.CalibrationUnits.SetValue(BelleRo.Acquisition.UserStrings.MagnificationSettingNoneCalibrationUnitsLabel);
                }
                
                MagnificationSettings.SelectParameter(noneMagnificationSetting);
            }

            // Recomputes the gates and reruns the camera-change handling as if the status and
            // camera had just changed, because loading may have replaced the hardware.
            _AcquisitionProtocolStatusChanged(Facets.Value);
            _HandleActiveCameraChangedEvent(null, null);
            AcquisitionManager.Manager.ConnectAllPositions();
            _StageSettings.RebuildAndRestoreOriginsForLoadedDevices();

            AcquisitionManager.Manager.Frap.ApplyConfiguration();
        }

        /// <summary>
        /// Returns without effect before a protocol manager exists. An illegal or unwritable
        /// scratch path becomes a warning or an ArgumentException depending on the handling mode,
        /// and leaves the previous images directory in place.
        /// </summary>
        private void _ApplyScratchFolderConfiguration(ExceptionHandling exceptionHandlingMethod) {
            var protocolManager = AcquisitionManager.Manager.ProtocolManager;
            if (protocolManager == null) {
                return;
            }

            // Apply Scratch Folder
            var path = Settings.ScratchFolderPath.GetValue();
            if (!Settings.ScratchFolderPath.IsLegal) {
                if (exceptionHandlingMethod == ExceptionHandling.ReportExceptionAsNotification) {
                    s_notificationHelper.Warning(4004, path);
                } else {
                    throw new ArgumentException(string.Format(CultureInfo.CurrentCulture, UserStrings.ScratchFolderNotLegalException, path));
                }
            } else if (!FileUtilities.IsFolderWritable(path, ExceptionReporter.Reporter)) {
                if (exceptionHandlingMethod == ExceptionHandling.ReportExceptionAsNotification) {
                    s_notificationHelper.Warning(4012, path);
                } else {
                    throw new ArgumentException(string.Format(CultureInfo.CurrentCulture, UserStrings.ScratchFolderNotWritableException, path));
                }
            }
            else {
                // Incoming images go into a fixed subfolder of the configured scratch path.
                protocolManager.SetIncomingImagesDirectory(System.IO.Path.Combine(path, UserStrings.ScratchFolderName));
            }
        }

        // This is needed to prevent a nasty sync bug which happens if ApplyConfiguration is
        // called while the system is in live mode (since we just killed off the hardware)
        private void _LoadHardwareProfile(ExceptionHandling method) {
            // Only set the hardware profile path if we are valid
            if (Settings.MasterHardwareProfilePath.GetValue() != AcquisitionManager.MasterHardwareProfilePath ||
                Settings.UserHardwareProfilePath.GetValue() != AcquisitionManager.UserHardwareProfilePath) {
                // Only runs when either stored path differs from the manager's. The master path is
                // validated first, and an illegal path of either kind leaves the current profile
                // open. The profile is closed before both paths change and reopened only after
                // both are set.
                if (!Settings.MasterHardwareProfilePath.IsLegal) {
                    if (method == ExceptionHandling.ReportExceptionAsNotification) {
                        s_notificationHelper.Warning(4002, Settings.MasterHardwareProfilePath.GetValue());
                    } else {
                        throw new ArgumentException("Illegal characters in master hardware profile path: " + Settings.MasterHardwareProfilePath.GetValue());
                    }
                } else if (!Settings.UserHardwareProfilePath.IsLegal) {
                    if (method == ExceptionHandling.ReportExceptionAsNotification) {
                        s_notificationHelper.Warning(4003, Settings.UserHardwareProfilePath.GetValue());
                    } else {
                        throw new ArgumentException("Illegal characters in user hardware profile path: " + Settings.UserHardwareProfilePath.GetValue());
                    }
                } else {
                    AcquisitionManager.Manager.CloseHardwareProfile();
                    AcquisitionManager.MasterHardwareProfilePath = Settings.MasterHardwareProfilePath.GetValue();
                    AcquisitionManager.UserHardwareProfilePath = Settings.UserHardwareProfilePath.GetValue();
                    AcquisitionManager.Manager.OpenHardwareProfile();
                }
            }
        }

        // This is needed to prevent a nasty sync bug which happens if ApplyConfiguration
        // is called while the system is in live mode (since we just killed off the camera)
        private void _LoadCamera(ExceptionHandling method) {
            // Example: if the folder is unchanged and the stored and active camera names match,
            // nothing happens. If the folder changed while a camera is loaded, the camera is
            // unloaded and reloaded even under the same name. An illegal changed folder stops the
            // method before anything is unloaded.
            bool cameraPathChanged = Settings.CameraConfigurationFolderPath.GetValue() != AcquisitionManager.CameraConfigurationFolderPath;

            // Only set camera parameters if we are valid
            if (cameraPathChanged && !Settings.CameraConfigurationFolderPath.IsLegal) {
                if (method == ExceptionHandling.ReportExceptionAsNotification) {
                    s_notificationHelper.Warning(4010, Settings.CameraConfigurationFolderPath.GetValue());
                    return;
                }
                throw new ArgumentException("Illegal characters in camera configuration folder path: " + Settings.CameraConfigurationFolderPath.GetValue());
            }

            bool unloadActiveCamera = Settings.ActiveCameraName.GetValue() != ActiveCameraName;
            if (cameraPathChanged) {
                if (ActiveCameraName != null) {
                    unloadActiveCamera = true;
                }
                AcquisitionManager.CameraConfigurationFolderPath = Settings.CameraConfigurationFolderPath.GetValue();
            }

            if (unloadActiveCamera) {
                // Unloads first. It then loads the configured camera with its stored default
                // channel unless the setting names no camera; that reload reports failures as
                // notifications whatever the requested handling mode.
                SetActiveCamera(null, method);
                if (Settings.ActiveCameraName.GetValue() != AcquisitionManager.NoActiveCamera) {
                    var defaultChannel = _GetDefaultCameraChannel(Settings.ActiveCameraName.GetValue());
                    SetActiveCamera(Settings.ActiveCameraName.GetValue(), defaultChannel, ExceptionHandling.ReportExceptionAsNotification);
                }
            }
        }

        /// <summary>
        /// Copies the manager's current paths, camera name (empty when none) and channel selection
        /// back into Settings, the reverse of ApplyConfiguration.
        /// </summary>
        public void UpdateConfiguration() {
            Settings.MasterHardwareProfilePath.SetValue(AcquisitionManager.MasterHardwareProfilePath);
            Settings.UserHardwareProfilePath.SetValue(AcquisitionManager.UserHardwareProfilePath);
            Settings.CameraConfigurationFolderPath.SetValue(AcquisitionManager.CameraConfigurationFolderPath);
            string activeCameraName = ActiveCameraName ?? string.Empty;
            Settings.ActiveCameraName.SetValue(activeCameraName);

            AcquisitionManager.Manager.Frap.UpdateConfiguration();

            _SaveCameraChannelSelection(); 
        }

        #endregion // Camera Configuration List

        #region Autofocus Commands

        /// <summary>
        /// Cancels the active protocol's autofocus runner only while the monitor reports autofocus
        /// as running.
        /// </summary>
        private void _RequestCancelAutofocus(object obj) {
            AcquisitionManager manager = AcquisitionManager.Manager;
            IAutofocusRunner autofocusRunner = manager.ProtocolManager.ActiveProtocol.AutofocusRunner;
            if (_acquisitionStatusMonitor.IsAutofocusRunning) {
                autofocusRunner.RequestCancel();
            }
        }

        /// <summary>
        /// Throws LogicFailureException when the autofocus Z motor is missing or not connected.
        /// Each autofocus and stabilizer command runs this check first.
        /// </summary>
        private static void _CheckAutofocusZMotor() {
            if (AcquisitionManager.Manager.AutofocusZMotor == null) {
                throw new LogicFailureException("Autofocus Z motor is unknown");
            }
            if (!(AcquisitionManager.Manager.AutofocusZMotor.IsConnected)) {
                throw new LogicFailureException("Autofocus Z motor is not connected");
            }
        }

        /// <summary>
        /// Starts autofocus from the Z motor's current client parameter value, cast to double.
        /// </summary>
        private static void _RunAutofocus(object obj) {
            try {
                _CheckAutofocusZMotor();
            } catch (LogicFailureException e) {
                ExceptionReporter.Reporter.HandleException(e, ExceptionStatus.Unexpected);
                throw new LogicFailureException("One shot focus stabilizer failed");
            }
            AcquisitionManager manager = AcquisitionManager.Manager;
            IAutofocusRunner autofocusRunner = manager.ProtocolManager.ActiveProtocol.AutofocusRunner;
            var zPosition = AcquisitionManager.Manager.AutofocusZMotor.ClientParameter.Value;
            autofocusRunner.AsynchronousAutofocus((double) zPosition);
        }

        #endregion

        #region Focus Stabilizer Commands

       /// <summary>
       /// Each stabilizer command follows the same pattern: check the Z motor, report any failure
       /// as unexpected and rethrow it as LogicFailureException with a command-specific message.
       /// With no active stabilizer the call does nothing.
       /// </summary>
       private void _FocusStabilizerRunOneShotAsynchronous(object obj) {
            try {
                _CheckAutofocusZMotor();
            } catch (LogicFailureException e) {
                ExceptionReporter.Reporter.HandleException(e, ExceptionStatus.Unexpected);
                throw new LogicFailureException("Failed to start one shot focus stabilizer");
            }
            try {
                if (_activeFocusStabilizer != null) {
                    _activeFocusStabilizer.RunOneShotAsynchronous();
                }
            } catch (AcquisitionFailureException acquisitionFailureException) {
                ExceptionReporter.Reporter.HandleException(acquisitionFailureException, ExceptionStatus.Unexpected);
                throw new LogicFailureException("Failed to start one shot focus stabilizer");
            }
        }

        /// <summary>
        /// Uses the sender if it is a runner, otherwise the active one. A missing offset leaves the
        /// setting unchanged. The new value is posted to the application context. The finally block
        /// detaches the handler, so each asynchronous request is handled once.
        /// </summary>
        void _HandleFocusStabilizerCalculateOneShotOffsetCompleted(object sender, FocusStabilizerCalculateOffsetCompletedEventArgs args) {
            var focusStabilizer = (sender as IFocusStabilizerRunner) ?? _activeFocusStabilizer;
            if (focusStabilizer == null) {
                return;
            }

            try {
                var newOffset = args.Offset;
                if (!newOffset.HasValue) {
                    return;
                }
                Action action = () => focusStabilizer.FocusStabilizerSetting.OneShotOffset.SetValue(newOffset.Value);
                AppContext.BeginInvoke(action);
            } finally {
                focusStabilizer.CalculateOneShotOffsetCompleted -= _HandleFocusStabilizerCalculateOneShotOffsetCompleted;
            }
        }
  
        private void _FocusStabilizerCalculateOneShotOffsetAsynchronous(object obj) {
            try {
                _CheckAutofocusZMotor();
            } catch (LogicFailureException e) {
                ExceptionReporter.Reporter.HandleException(e, ExceptionStatus.Unexpected);
                throw new LogicFailureException("Failed to start calculating one shot focus stabilizer offset");
            }
            try {
                if (_activeFocusStabilizer != null) {
                    // The completion handler is attached before the calculation starts, so a quick
                    // completion is not missed.
                    _activeFocusStabilizer.CalculateOneShotOffsetCompleted += _HandleFocusStabilizerCalculateOneShotOffsetCompleted;
                    _activeFocusStabilizer.CalculateOneShotOffsetAsynchronous();
                }
            } catch (AcquisitionFailureException acquisitionFailureException) {
                ExceptionReporter.Reporter.HandleException(acquisitionFailureException, ExceptionStatus.Unexpected);
                throw new LogicFailureException("Failed to start calculating one shot focus stabilizer offset");
            }
        }

        private void _FocusStabilizerRunOneShotSynchronous(object obj) {
            try {
                _CheckAutofocusZMotor();
            } catch (LogicFailureException e) {
                ExceptionReporter.Reporter.HandleException(e, ExceptionStatus.Unexpected);
                throw new LogicFailureException("One shot focus stabilizer failed");
            }
            try {
                if (_activeFocusStabilizer != null) {
                    // The synchronous run uses the one-shot offset already stored in the
                    // stabilizer's settings.
                    _activeFocusStabilizer.RunOneShotSynchronous(_activeFocusStabilizer.FocusStabilizerSetting.OneShotOffset.GetValue());
                }
            } catch (AcquisitionFailureException acquisitionFailureException) {
                ExceptionReporter.Reporter.HandleException(acquisitionFailureException, ExceptionStatus.Unexpected);
                throw new LogicFailureException("One shot focus stabilizer failed");
            }
        }

        private void _FocusStabilizerCalculateOneShotOffsetSynchronous(object obj) {
            try {
                _CheckAutofocusZMotor();
            } catch (LogicFailureException e) {
                ExceptionReporter.Reporter.HandleException(e, ExceptionStatus.Unexpected);
                throw new LogicFailureException("Calculating one shot focus stabilizer offset failed");
            }
            try {
                if (_activeFocusStabilizer != null) {
                    // The synchronous variant stores the calculated offset directly, without
                    // posting it to the application context.
                    var offset = _activeFocusStabilizer.CalculateOneShotOffsetSynchronous();
                    _activeFocusStabilizer.FocusStabilizerSetting.OneShotOffset.SetValue(offset);
                }
            } catch (AcquisitionFailureException acquisitionFailureException) {
                ExceptionReporter.Reporter.HandleException(acquisitionFailureException, ExceptionStatus.Unexpected);
                throw new LogicFailureException("Calculating one shot focus stabilizer offset failed");
            }
        }

        private void _FocusStabilizerEnableContinuousAsynchronous(object obj) {
            _EnableContinuous(true, false);
        }

        private void _FocusStabilizerDisableContinuousAsynchronous(object obj) {
            _EnableContinuous(false, false);
        }

        private void _FocusStabilizerEnableContinuousSynchronous(object obj) {
            _EnableContinuous(true, true);
        }

        private void _FocusStabilizerDisableContinuousSynchronous(object obj) {
            _EnableContinuous(false, true);
        }

        /// <summary>
        /// Shared by the four enable/disable commands. shouldEnable chooses on or off, and
        /// synchronous chooses the blocking or the asynchronous runner call.
        /// </summary>
        void _EnableContinuous(bool shouldEnable, bool synchronous) {
            try {
                _CheckAutofocusZMotor();
            } catch (LogicFailureException e) {
                ExceptionReporter.Reporter.HandleException(e, ExceptionStatus.Unexpected);
                throw new LogicFailureException("Failed to start/stop continuous focus stabilizer");
            }
            try {
                if (_activeFocusStabilizer != null) {
                    if (synchronous) {
                        _activeFocusStabilizer.EnableContinuousSynchronous(shouldEnable);
                    } else {
                        _activeFocusStabilizer.EnableContinuousAsynchronous(shouldEnable);
                    }
                }
            } catch (AcquisitionFailureException acquisitionFailureException) {
                ExceptionReporter.Reporter.HandleException(acquisitionFailureException, ExceptionStatus.Unexpected);
                throw new LogicFailureException("Failed to start/stop continuous focus stabilizer");
            }
        }

        /// <summary>
        /// Same single-use pattern as the offset handler. The memorized position is stored through
        /// a posted action and the handler detaches itself.
        /// </summary>
        void _HandleFocusStabilizerMemorizePositionCompleted(object sender, FocusStabilizerCalculateMemorizedPositionCompletedEventArgs args) {
            var focusStabilizer = (sender as IFocusStabilizerRunner) ?? _activeFocusStabilizer;
            if (focusStabilizer == null) {
                return;
            }
            try {
                var memorizedPosition = args.Position;
                Action action = () => focusStabilizer.FocusStabilizerSetting.MemorizedPosition.SetValue(memorizedPosition);
                AppContext.BeginInvoke(action);
            } finally {
                focusStabilizer.CalculateMemorizedPositionCompleted -= _HandleFocusStabilizerMemorizePositionCompleted;
            }
        }

        private void _FocusStabilizerMemorizePositionAsynchronous(object obj) {
            try {
                _CheckAutofocusZMotor();
            } catch (LogicFailureException e) {
                ExceptionReporter.Reporter.HandleException(e, ExceptionStatus.Unexpected);
                throw new LogicFailureException("Failed to start calculating focus stabilizer memorized position");
            }
            try {
                if (_activeFocusStabilizer != null) {
                    // Attached before the asynchronous calculation starts, for the same reason as
                    // the one-shot offset handler.
                    _activeFocusStabilizer.CalculateMemorizedPositionCompleted += _HandleFocusStabilizerMemorizePositionCompleted;
                    _activeFocusStabilizer.CalculateMemorizedPositionAsynchronous();
                }
            } catch (AcquisitionFailureException acquisitionFailureException) {
                ExceptionReporter.Reporter.HandleException(acquisitionFailureException, ExceptionStatus.Unexpected);
                throw new LogicFailureException("Failed to start calculating focus stabilizer memorized position");
            }
        }

        private void _FocusStabilizerMemorizePositionSynchronous(object obj) {
            try {
                _CheckAutofocusZMotor();
            } catch (LogicFailureException e) {
                ExceptionReporter.Reporter.HandleException(e, ExceptionStatus.Unexpected);
                throw new LogicFailureException("Failed to memorize the focus stabilizer continuous offset");
            }
            try {
                if (_activeFocusStabilizer != null) {
                    // Blocks until the position is calculated, then stores it in the stabilizer
                    // settings.
                    var memorizedPosition = _activeFocusStabilizer.CalculateMemorizedPositionSynchronous();
                    _activeFocusStabilizer.FocusStabilizerSetting.MemorizedPosition.SetValue(memorizedPosition);
                }
            } catch (AcquisitionFailureException acquisitionFailureException) {
                ExceptionReporter.Reporter.HandleException(acquisitionFailureException, ExceptionStatus.Unexpected);
                throw new LogicFailureException("Failed to memorize the focus stabilizer continuous offset");
            }
        }

        /// <summary>
        /// Moves to the stored memorized position and waits for the move.
        /// </summary>
        private void _FocusStabilizerGoToMemorizedPositionSynchronous(object obj) {
            try {
                _CheckAutofocusZMotor();
            } catch (LogicFailureException e) {
                ExceptionReporter.Reporter.HandleException(e, ExceptionStatus.Unexpected);
                throw new LogicFailureException("Failed to go to the memorized position");
            }
            try {
                if (_activeFocusStabilizer != null) {
                    _activeFocusStabilizer.GoToMemorizedPositionSynchronous();
                }
            } catch (AcquisitionFailureException acquisitionFailureException) {
                ExceptionReporter.Reporter.HandleException(acquisitionFailureException, ExceptionStatus.Unexpected);
                throw new LogicFailureException("Failed to go to the memorized position");
            }
        }

        /// <summary>
        /// Starts the move to the memorized position without waiting.
        /// </summary>
        private void _FocusStabilizerGoToMemorizedPositionAsynchronous(object obj) {
            try {
                _CheckAutofocusZMotor();
            } catch (LogicFailureException e) {
                ExceptionReporter.Reporter.HandleException(e, ExceptionStatus.Unexpected);
                throw new LogicFailureException("Failed to go to the memorized position");
            }
            try {
                if (_activeFocusStabilizer != null) {
                    _activeFocusStabilizer.GoToMemorizedPositionAsynchronous();
                }
            } catch (AcquisitionFailureException acquisitionFailureException) {
                ExceptionReporter.Reporter.HandleException(acquisitionFailureException, ExceptionStatus.Unexpected);
                throw new LogicFailureException("Failed to go to the memorized position");
            }
        }

        #endregion // Focus Stabilizer Commands

        #region Event delegates


        /// <summary>
        /// Runs when the facet mask includes Value. Each gate is written only when its computed
        /// value differs, so unchanged gates raise no change notifications. A change in cancel
        /// availability also swaps which of Acquire and StopAcquisition is visible.
        /// </summary>
        private void _AcquisitionProtocolStatusChanged(Facets facet) {
            if ((facet & Facets.Value) == Facets.Value) {
                // Update Ui
                _RaiseOperationStateChanged();

                // Update State Access
                bool val = _acquisitionStatusMonitor.IsAcquireAvailable && 
                           !_acquisitionStatusMonitor.IsAutofocusRunning && 
                           !_acquisitionStatusMonitor.IsFocusStabilizerRunning;
                if (AcquireStateAccess.GetIsModifiable() != val) {
                    AcquireStateAccess.SetIsModifiable(val);
                }
                
                val = _acquisitionStatusMonitor.IsSnapAvailable && !ApplicationLogic.IsOffline;
                if (SnapStateAccess.GetIsModifiable() != val) {
                    SnapStateAccess.SetIsModifiable(val);
                }

                val = _acquisitionStatusMonitor.IsDeviceControlAvailable;
                if (DeviceControlStateAccess.GetIsModifiable() != val) {
                    string opDescription = val ? string.Empty : UserStrings.DeviceControlIsNotAvailable + 
                                           " (" + _acquisitionStatusMonitor.IsDeviceControlAvailableExplanation + ")";
                    DeviceControlStateAccess.SetIsModifiable(val, opDescription);
                }

                val = _acquisitionStatusMonitor.IsRequestPauseAvailable;
                if (_RequestPauseStateAccess.GetIsModifiable() != val) {
                    _RequestPauseStateAccess.SetIsModifiable(val);
                }

                val = _acquisitionStatusMonitor.IsRequestResumeAvailable;
                if (_RequestResumeStateAccess.GetIsModifiable() != val) {
                    _RequestResumeStateAccess.SetIsModifiable(val);
                }

                val = _acquisitionStatusMonitor.IsRequestCancelAvailable;
                if (_RequestCancelStateAccess.GetIsModifiable() != val) {
                    _RequestCancelStateAccess.SetIsModifiable(val);
                    Acquire.UiIsVisible = !val;
                    StopAcquisition.UiIsVisible = val;
                }

                // Autofocus cancel opens only for autofocus running outside a cancellable
                // acquisition; during a run the general cancel is used instead.
                val = _acquisitionStatusMonitor.IsAutofocusRunning && !_acquisitionStatusMonitor.IsRequestCancelAvailable;

                if (_RequestCancelAutofocusAccess.GetIsModifiable() != val) {
                    _RequestCancelAutofocusAccess.SetIsModifiable(val);
                }

                val = _acquisitionStatusMonitor.IsAutoExposeRunning && !_acquisitionStatusMonitor.IsRequestCancelAvailable;

                if (_RequestCancelAutoExposeAccess.GetIsModifiable() != val) {
                    // The auto-expose command and its cancel command swap visibility whenever this
                    // gate changes.
                    AutoExposeCommand.UiIsVisible = !val;
                    _RequestCancelAutoExposeAccess.SetIsModifiable(val);
                }
            }
        }

        /// <summary>
        /// Remove is modifiable only with more than one channel, so the last channel cannot be
        /// removed. For example, with one channel Remove is disabled, and with two it is enabled.
        /// </summary>
        private void _UpdateEnableStateOfRemove(Facets facets) {
            var manager = AcquisitionManager.Manager;
            if (manager.ProtocolManager.ActiveProtocol != null) {
                RemoveChannel.SetIsModifiable(
                    manager.ProtocolManager.ActiveProtocol.ChannelSeries.ChannelSettingsCollection.Count > 1);
            }
        }

        /// <summary>
        /// Ignores a null protocol. It links RemoveChannel to the channel count and attaches the
        /// new protocol's stabilizer, then refreshes every mirrored stabilizer parameter even when
        /// there is no stabilizer, so they settle to off, empty or hidden. It also ties the
        /// protocol's autofocus and stabilizer settings to AcquireStateAccess.
        /// </summary>
        private void _ActivationHandler(IAcquisitionProtocol protocol) {
            if (protocol == null) {
                return;
            }
            _UpdateEnableStateOfRemove(Facets.None);

            // Update Ui
            RemoveChannel.AddDependencyOn(protocol.ChannelSeries.NumberOfSteps, _UpdateEnableStateOfRemove);
            //
            // Hook up Focus Stabilizer
            //
            _activeFocusStabilizer = protocol.FocusStabilizerRunner;
            if (_activeFocusStabilizer != null) {
                FocusStabilizerContinuousIsOn.AddDependencyOn(_activeFocusStabilizer.ContinuousIsOn, _HandleFocusStabilizerContinuousIsOnChanged);
                FocusStabilizerContinuousStatusText.AddDependencyOn(_activeFocusStabilizer.ContinuousStatusText, _HandleFocusStabilizerStatusTextChanged);
                FocusStabilizerGoToMemorizedPositionSynchronous.AddDependencyOn(_activeFocusStabilizer.FocusStabilizerSetting.MemorizedPosition, _HandleFocusStabilizerMemorizedPositionChanged);

                FocusStabilizerSetting focusStabilizerSetting = _activeFocusStabilizer.FocusStabilizerSetting;

                focusStabilizerSetting.FocusStabilizerStateAccess.AddModifiableDependencyOn(DeviceControlStateAccess);

                // These dependencies deliver availability changes of the stabilizer's one-shot,
                // continuous and find-offset gates to the local handlers. The modifiable
                // dependencies below then gate each command.
                FocusStabilizerRunOneShotAsynchronous.AddDependencyOn(focusStabilizerSetting.OneShotStateAccess, _HandleFocusStabilizerOneShotStateAccessChanged);
                FocusStabilizerRunOneShotAsynchronous.AddDependencyOn(focusStabilizerSetting.ContinuousStateAccess, _HandleFocusStabilizerContinuousStateAccessChanged);
                FocusStabilizerFindContinuousOffsetSynchronous.AddDependencyOn(focusStabilizerSetting.FindContinuousOffsetStateAccess, _HandleFocusStabilizerFindContinuousStateAccessChanged);

                FocusStabilizerRunOneShotAsynchronous.AddModifiableDependencyOn(focusStabilizerSetting.OneShotStateAccess);
                FocusStabilizerCalculateOneShotOffsetAsynchronous.AddModifiableDependencyOn(focusStabilizerSetting.OneShotStateAccess);
                FocusStabilizerRunOneShotSynchronous.AddModifiableDependencyOn(focusStabilizerSetting.OneShotStateAccess);
                FocusStabilizerCalculateOneShotOffsetSynchronous.AddModifiableDependencyOn(focusStabilizerSetting.OneShotStateAccess);

                FocusStabilizerEnableContinuousAsynchronous.AddModifiableDependencyOn(focusStabilizerSetting.ContinuousStateAccess);
                FocusStabilizerDisableContinuousAsynchronous.AddModifiableDependencyOn(focusStabilizerSetting.ContinuousStateAccess);
                FocusStabilizerEnableContinuousSynchronous.AddModifiableDependencyOn(focusStabilizerSetting.ContinuousStateAccess);
                FocusStabilizerDisableContinuousSynchronous.AddModifiableDependencyOn(focusStabilizerSetting.ContinuousStateAccess);
                FocusStabilizerMemorizePositionSynchronous.AddModifiableDependencyOn(focusStabilizerSetting.ContinuousStateAccess);
                FocusStabilizerMemorizePositionAsynchronous.AddModifiableDependencyOn(focusStabilizerSetting.ContinuousStateAccess);
                FocusStabilizerGoToMemorizedPositionSynchronous.AddModifiableDependencyOn(focusStabilizerSetting.ContinuousStateAccess);
                FocusStabilizerGoToMemorizedPositionAsynchronous.AddModifiableDependencyOn(focusStabilizerSetting.ContinuousStateAccess);
                FocusStabilizerFindContinuousOffsetAsynchronous.AddModifiableDependencyOn(focusStabilizerSetting.ContinuousStateAccess);
                FocusStabilizerFindContinuousOffsetSynchronous.AddModifiableDependencyOn(focusStabilizerSetting.ContinuousStateAccess);
                FocusStabilizerFindContinuousOffsetAsynchronous.AddModifiableDependencyOn(focusStabilizerSetting.FindContinuousOffsetStateAccess);
                FocusStabilizerFindContinuousOffsetSynchronous.AddModifiableDependencyOn(focusStabilizerSetting.FindContinuousOffsetStateAccess);
                // The one-shot offset is shown when available, otherwise the continuous offset.
                DisplayFocusAdjustment = focusStabilizerSetting.OneShotOffset.GetIsAvailable() ? focusStabilizerSetting.OneShotOffset : focusStabilizerSetting.ContinuousOffset;
            }
            _HandleFocusStabilizerContinuousIsOnChanged(Facets.Value);
            _HandleFocusStabilizerStatusTextChanged(Facets.Value);
            _HandleFocusStabilizerStatusTextChanged(Facets.Available);
            _HandleFocusStabilizerStatusTextChanged(Facets.Visible);
            _HandleFocusStabilizerMemorizedPositionChanged(Facets.Available);
            //
            // Update egde dependencies
            //
            if (protocol.ProtocolAutofocusSetting != null) {
                protocol.ProtocolAutofocusSetting.AcquireStateAccess.AddModifiableDependencyOn(AcquireStateAccess);
            }
            _HandleFocusStabilizerOneShotStateAccessChanged(Facets.Available);
            _HandleFocusStabilizerFindContinuousStateAccessChanged(Facets.Available);
            _HandleFocusStabilizerContinuousStateAccessChanged(Facets.Available);

            if (protocol.ProtocolFocusStabilizerSetting != null) {
                protocol.ProtocolFocusStabilizerSetting.AcquireStateAccess.AddModifiableDependencyOn(AcquireStateAccess);
            }
        }

        /// <summary>
        /// Detaches every link that _ActivationHandler attached for the outgoing protocol, taking
        /// the stabilizer settings from that protocol rather than from _activeFocusStabilizer. It
        /// clears the active stabilizer at the end.
        /// </summary>
        private void _DeactivationHandler(IAcquisitionProtocol protocol) {
            //
            // Unhook update dependencies
            //
            if (protocol != null && protocol.FocusStabilizerRunner != null) {
                var focusStabilizerSetting = protocol.FocusStabilizerRunner.FocusStabilizerSetting;

                FocusStabilizerRunOneShotAsynchronous.RemoveDependencyOn(focusStabilizerSetting.OneShotStateAccess);
                FocusStabilizerRunOneShotAsynchronous.RemoveDependencyOn(focusStabilizerSetting.ContinuousStateAccess);
                FocusStabilizerFindContinuousOffsetSynchronous.RemoveDependencyOn(focusStabilizerSetting.FindContinuousOffsetStateAccess);
                FocusStabilizerRunOneShotAsynchronous.RemoveModifiableDependencyOn(focusStabilizerSetting.OneShotStateAccess);
                FocusStabilizerCalculateOneShotOffsetAsynchronous.RemoveModifiableDependencyOn(focusStabilizerSetting.OneShotStateAccess);
                FocusStabilizerRunOneShotSynchronous.RemoveModifiableDependencyOn(focusStabilizerSetting.OneShotStateAccess);
                FocusStabilizerCalculateOneShotOffsetSynchronous.RemoveModifiableDependencyOn(focusStabilizerSetting.OneShotStateAccess);
                FocusStabilizerEnableContinuousAsynchronous.RemoveModifiableDependencyOn(focusStabilizerSetting.ContinuousStateAccess);
                FocusStabilizerDisableContinuousAsynchronous.RemoveModifiableDependencyOn(focusStabilizerSetting.ContinuousStateAccess);
                FocusStabilizerEnableContinuousSynchronous.RemoveModifiableDependencyOn(focusStabilizerSetting.ContinuousStateAccess);
                FocusStabilizerDisableContinuousSynchronous.RemoveModifiableDependencyOn(focusStabilizerSetting.ContinuousStateAccess);
                FocusStabilizerMemorizePositionSynchronous.RemoveModifiableDependencyOn(focusStabilizerSetting.ContinuousStateAccess);
                FocusStabilizerMemorizePositionAsynchronous.RemoveModifiableDependencyOn(focusStabilizerSetting.ContinuousStateAccess);
                FocusStabilizerGoToMemorizedPositionSynchronous.RemoveModifiableDependencyOn(focusStabilizerSetting.ContinuousStateAccess);
                FocusStabilizerGoToMemorizedPositionAsynchronous.RemoveModifiableDependencyOn(focusStabilizerSetting.ContinuousStateAccess);
                FocusStabilizerFindContinuousOffsetAsynchronous.RemoveModifiableDependencyOn(focusStabilizerSetting.ContinuousStateAccess);
                FocusStabilizerFindContinuousOffsetSynchronous.RemoveModifiableDependencyOn(focusStabilizerSetting.ContinuousStateAccess);
                FocusStabilizerFindContinuousOffsetAsynchronous.RemoveModifiableDependencyOn(focusStabilizerSetting.FindContinuousOffsetStateAccess);
                FocusStabilizerFindContinuousOffsetSynchronous.RemoveModifiableDependencyOn(focusStabilizerSetting.FindContinuousOffsetStateAccess);
                focusStabilizerSetting.FocusStabilizerStateAccess.RemoveModifiableDependencyOn(DeviceControlStateAccess);

                FocusStabilizerRunOneShotAsynchronous.RemoveDependencyOn(focusStabilizerSetting.OneShotStateAccess);
                FocusStabilizerRunOneShotAsynchronous.RemoveDependencyOn(focusStabilizerSetting.ContinuousStateAccess);
                FocusStabilizerContinuousIsOn.RemoveDependencyOn(protocol.FocusStabilizerRunner.ContinuousIsOn);
                FocusStabilizerContinuousStatusText.RemoveDependencyOn(protocol.FocusStabilizerRunner.ContinuousStatusText);
                FocusStabilizerGoToMemorizedPositionSynchronous.RemoveDependencyOn(focusStabilizerSetting.MemorizedPosition);
            }

            if (protocol != null && protocol.ProtocolAutofocusSetting != null) {
                protocol.ProtocolAutofocusSetting.AcquireStateAccess.RemoveModifiableDependencyOn(AcquireStateAccess);
            }

            if (protocol != null && protocol.ProtocolFocusStabilizerSetting != null) {
                protocol.ProtocolFocusStabilizerSetting.AcquireStateAccess.RemoveModifiableDependencyOn(AcquireStateAccess);
            }

            if (protocol != null) {
                RemoveChannel.RemoveDependencyOn(protocol.ChannelSeries.NumberOfSteps);
            }

            _activeFocusStabilizer = null;
        }

        /// <summary>
        /// Shows and enables both find-offset commands only when the active stabilizer's
        /// find-offset gate is available.
        /// </summary>
        private void _HandleFocusStabilizerFindContinuousStateAccessChanged(Facets facets) {
            if (facets == Facets.Available) {
                var isAvailable = (_activeFocusStabilizer != null && _activeFocusStabilizer.FocusStabilizerSetting.FindContinuousOffsetStateAccess.GetIsAvailable());
                _UpdateParameterProperties(FocusStabilizerFindContinuousOffsetAsynchronous, isAvailable);
                _UpdateParameterProperties(FocusStabilizerFindContinuousOffsetSynchronous, isAvailable);
            }
        }

       /// <summary>
       /// Attaches the completion handler before starting the search, so the found offset is
       /// written back once.
       /// </summary>
       private void _FocusStabilizerFindContinuousOffsetAsynchronous(object obj) {
            try {
                _CheckAutofocusZMotor();
            } catch (LogicFailureException e) {
                ExceptionReporter.Reporter.HandleException(e, ExceptionStatus.Unexpected);
                throw new LogicFailureException("Failed to find focus stabilizer continuous offset");
            }
            try {
                if (_activeFocusStabilizer != null) {
                    _activeFocusStabilizer.FindContinuousFocusOffsetCompleted += _HandleFindContinuousOffsetCompleted; 
                    _activeFocusStabilizer.FindContinuousFocusOffsetAsynchronous();
                }
            } catch (AcquisitionFailureException acquisitionFailureException) {
                ExceptionReporter.Reporter.HandleException(acquisitionFailureException, ExceptionStatus.Unexpected);
                throw new LogicFailureException("Failed to find stabilizer continuous offset");
            }
        }

        /// <summary>
        /// Same single-use pattern: a missing offset changes nothing, a found one is posted into
        /// ContinuousOffset, and the handler detaches itself.
        /// </summary>
        void _HandleFindContinuousOffsetCompleted(object sender, FocusStabilizerCalculateOffsetCompletedEventArgs args) {

            var focusStabilizer = (sender as IFocusStabilizerRunner) ?? _activeFocusStabilizer;
            if (focusStabilizer == null) {
                return;
            }

            try {
                var newOffset = args.Offset;
                if (!newOffset.HasValue) {
                    return;
                }
                Action action = () => focusStabilizer.FocusStabilizerSetting.ContinuousOffset.SetValue(newOffset.Value);
                AppContext.BeginInvoke(action);
            } finally {
                focusStabilizer.FindContinuousFocusOffsetCompleted -= _HandleFindContinuousOffsetCompleted; 
            }
        }

        /// <summary>
        /// Blocks until the offset is found, then stores it as the continuous offset.
        /// </summary>
        private void _FocusStabilizerFindContinuousOffsetSynchronous(object obj) {
            try {
                _CheckAutofocusZMotor();
            } catch (LogicFailureException e) {
                ExceptionReporter.Reporter.HandleException(e, ExceptionStatus.Unexpected);
                throw new LogicFailureException("Failed to find focus stabilizer continuous offset");
            }
            try {
                if (_activeFocusStabilizer != null) {
                    var newOffset = _activeFocusStabilizer.FindContinuousFocusOffsetSynchronous();
                    _activeFocusStabilizer.FocusStabilizerSetting.ContinuousOffset.SetValue(newOffset);
                }
            } catch (AcquisitionFailureException acquisitionFailureException) {
                ExceptionReporter.Reporter.HandleException(acquisitionFailureException, ExceptionStatus.Unexpected);
                throw new LogicFailureException("Failed to find focus stabilizer continuous offset");
            }
        }

        #endregion // Event delegates

        /// <summary>
        /// Applies configuration with failures reported as notifications. It then ties the
        /// background collection command's visibility and modifiability to the background
        /// correction object.
        /// </summary>
        public void ApplyConfiguration() {
            ApplyConfiguration(ExceptionHandling.ReportExceptionAsNotification);
            _SyncCollectBackgroundsVisibility();
            
            if (BackgroundCorrection != null) {
                BackgroundCorrection.SubscribeToEvents();
                CollectBackgrounds.AddModifiableDependencyOn(BackgroundCorrection.CollectBackgrounds);
            }
        }

        /// <summary>
        /// Makes CollectBackgrounds visible exactly when background correction reports itself
        /// available.
        /// </summary>
        private void _SyncCollectBackgroundsVisibility() {
            if (BackgroundCorrection != null) {
                CollectBackgrounds.AddDependencyOn(
                    BackgroundCorrection.IsAvailable, 
                    facets => {
                        if (facets == Facets.Value) {
                            CollectBackgrounds.SetIsVisible(BackgroundCorrection.IsAvailable.GetValue());
                        }
                    });
            }
            else {
                CollectBackgrounds.SetIsVisible(false);
            }
        }

        /// <summary>
        /// Stops live mode first, then inverts the camera's boolean "ResetEMGainProtection" value.
        /// It throws LogicFailureException when the camera lacks that parameter or reports it as
        /// unavailable.
        /// </summary>
        private static void _CameraReset(object obj) {
            if (AcquisitionManager.Manager.AcquisitionStatusMonitor.IsInLiveMode) {
                AcquisitionManager.Manager.Live.StopLive();
            }

            var cameraParameters = AcquisitionManager.Manager.GetCameraParameterCollection();
            if (cameraParameters.ContainsId("ResetEMGainProtection") && cameraParameters["ResetEMGainProtection"].GetIsAvailable()) {
                // Toggle reset EM gain protection
                bool resetEMGain = (bool) cameraParameters["ResetEMGainProtection"].Value;
                cameraParameters["ResetEMGainProtection"].Value = !resetEMGain;
                return;
            }

            throw new LogicFailureException("Camera Reset Command is not available");
        } 

        /// <summary>
        /// The unstoppable flag is raised only when a camera is loaded, and the outer finally
        /// clears it in every case. In notification mode the messages of the whole exception chain
        /// are joined, each preceded by a newline. For example, an outer "A" with inner "B" gives a
        /// newline, A, a newline, B.
        /// </summary>
        private void _SelectCurrentChannel(int index, ExceptionHandling method) {
            try {
                try {
                    if (AcquisitionManager.Manager.IsCameraLoaded) {
                        _isInUnstoppableState = true;
                        AcquisitionManager.Manager.SelectCurrentChannel(index);
                    }
                } catch (AcquisitionFailureException acquisitionFailureException) {
                    if (method == ExceptionHandling.ReportExceptionAsNotification) {
                        ExceptionReporter.Reporter.HandleException(acquisitionFailureException, ExceptionStatus.Expected);
                        var acquisitonFailureExceptionAndInnerExceptionMessages = string.Empty;
                        var current = acquisitionFailureException as Exception;
                        while (current != null) {
                            acquisitonFailureExceptionAndInnerExceptionMessages = acquisitonFailureExceptionAndInnerExceptionMessages + Environment.NewLine + current.Message;
                            current = current.InnerException;
                        }
                        s_notificationHelper.Warning(4100, acquisitonFailureExceptionAndInnerExceptionMessages);
                    } else {
                        ExceptionReporter.Reporter.HandleException(acquisitionFailureException, ExceptionStatus.Unexpected);
                        throw new LogicFailureException("Failed to update values for camera channel", acquisitionFailureException);
                    }
                }
            } finally {
                _isInUnstoppableState = false;
            }
        }

        /// <summary>
        /// Uses the channel last saved for this camera name, or 0 when none was stored.
        /// </summary>
        public void SetActiveCamera(string cameraName, ExceptionHandling method) {
            var defaultChannel = _GetDefaultCameraChannel(cameraName);

            SetActiveCamera(cameraName, defaultChannel, method);
        }

        /// <summary>
        /// Indexes at or beyond the channel count throw ArgumentException. With no channels listed,
        /// every non-negative index throws.
        /// </summary>
        public void SelectCameraChannel(int index) {
            if (index < CameraChannelNames.Count) {
                _SelectCurrentChannel(index, ExceptionHandling.ReportExceptionAsNotification);
            } else {
                throw new ArgumentException("Camera channel is out of range");
            }
        }

        #region IStoppable methods...

        /// <summary>
        /// The outgoing camera's channel is saved before switching. A null name unloads the active
        /// camera. In notification mode the warning text starts with the camera name followed by a
        /// period, then the exception chain's messages.
        /// </summary>
        internal void SetActiveCamera(string cameraName, int selectedChannelIndex, ExceptionHandling method) {
            try {
                try {
                    _isInUnstoppableState = true;
                    _SaveCameraChannelSelection();

                    if (cameraName == null) {
                        AcquisitionManager.Manager.UnloadActiveCamera();
                    } else {
                        AcquisitionManager.Manager.SetActiveCamera(cameraName, selectedChannelIndex);
                    }
                } catch (AcquisitionFailureException acquisitionFailureException) {
                    if (method == ExceptionHandling.ReportExceptionAsNotification) {
                        ExceptionReporter.Reporter.HandleException(acquisitionFailureException, ExceptionStatus.Expected);
                        var acquisitonFailureExceptionAndInnerExceptionMessages = cameraName + ".";
                        var current = acquisitionFailureException as Exception;
                        while (current != null) {
                            acquisitonFailureExceptionAndInnerExceptionMessages = acquisitonFailureExceptionAndInnerExceptionMessages + Environment.NewLine + current.Message;
                            current = current.InnerException;
                        }
                        s_notificationHelper.Warning(4100, acquisitonFailureExceptionAndInnerExceptionMessages);
                    } else {
                        ExceptionReporter.Reporter.HandleException(acquisitionFailureException, ExceptionStatus.Unexpected);
                        throw new LogicFailureException("Failed to activate camera", acquisitionFailureException);
                    }
                }
            } finally {
                _isInUnstoppableState = false;
            }
        }

        /// <summary>
        /// Camera configuration is bracketed as unstoppable, like device installation.
        /// </summary>
        public void ConfigureActiveCamera() {
            try {
                _isInUnstoppableState = true;
                AcquisitionManager.Manager.ConfigureActiveCamera();
            } finally {
                _isInUnstoppableState = false;
            }
        }
        #endregion // IStoppable methods...

        /// <summary>
        /// Existing illumination names are listed, with their rename handlers attached, before
        /// CollectionChanged is hooked, so later additions and removals are applied to a complete
        /// list.
        /// </summary>
        private void _SubscribeToEvents() {
            _UpdateIlluminationNames(IlluminationSettings, true);

            // Subscribe to events
            IlluminationSettings.CollectionChanged += _HandleIlluminationCollectionChanged;
            AcquisitionManager.ActiveCameraChanged += _HandleActiveCameraChangedEvent;
            AcquisitionManager.CameraChannelCountChanged += _HandleCameraChannelCountChangedEvent;
            AcquisitionManager.Manager.ProtocolManager.SeriesAcquiredPlaneReady += _HandleSeriesAcquiredPlaneReadyEvent;
            AcquisitionManager.Manager.ProtocolManager.AcquisitionComplete += _HandleAcquisitionCompleteEvent;

            Settings.SaveImagesQueueMaximumMemoryUsageMB.PropertyChanged += _HandleSaveImagesQueueMaximumMemoryUsageMBChanged;
            Settings.SaveImagesQueueMaximumNumberOfTimeSteps.PropertyChanged += _HandleSaveImagesQueueMaximumNumberOfTimeStepsChanged;

            // Subscribe to our laser hardware state access and frap acquisition mode override
            AcquisitionManager.Manager.Frap.LaserHardwareStateAccess.PropertyChanged += HandleLaserHardwareStateAccessChanged;

            // Subscribe to license stuff
            BelleRo.Licensing.License.AddStatusHandler(_HandleLicenseStatusEvent);
        }

        /// <summary>
        /// Only changes to the Value property reach the protocol manager's queue memory limit.
        /// </summary>
        private void _HandleSaveImagesQueueMaximumMemoryUsageMBChanged(object sender, PropertyChangedEventArgs e) {
            if (e.PropertyName == "Value") {
                ProtocolManager.SaveImagesQueueMaxSizeMB = Settings.SaveImagesQueueMaximumMemoryUsageMB.GetValue();
            }
        }

        /// <summary>
        /// Only changes to the Value property reach the protocol manager's per-time-step image
        /// queue limit.
        /// </summary>
        private void _HandleSaveImagesQueueMaximumNumberOfTimeStepsChanged(object sender, PropertyChangedEventArgs e) {
            if (e.PropertyName == "Value") {
                ProtocolManager.SaveImagesQueueMaxImagesInTimeSteps = Settings.SaveImagesQueueMaximumNumberOfTimeSteps.GetValue();
            }
        }

        /// <summary>
        /// Unsubscribes from events
        /// </summary>
        private void _UnsubscribeFromEvents() {
            // Mirrors _SubscribeToEvents and also detaches the rename handler from each remaining
            // illumination setting.
            BelleRo.Licensing.License.RemoveStatusHandler(_HandleLicenseStatusEvent);
            Settings.SaveImagesQueueMaximumMemoryUsageMB.PropertyChanged -= _HandleSaveImagesQueueMaximumMemoryUsageMBChanged;
            Settings.SaveImagesQueueMaximumNumberOfTimeSteps.PropertyChanged -= _HandleSaveImagesQueueMaximumNumberOfTimeStepsChanged;

            AcquisitionManager.Manager.Frap.LaserHardwareStateAccess.PropertyChanged -= HandleLaserHardwareStateAccessChanged;

            AcquisitionManager.Manager.ProtocolManager.SeriesAcquiredPlaneReady -= _HandleSeriesAcquiredPlaneReadyEvent;
            AcquisitionManager.Manager.ProtocolManager.AcquisitionComplete -= _HandleAcquisitionCompleteEvent;
            AcquisitionManager.CameraChannelCountChanged -= _HandleCameraChannelCountChangedEvent;
            AcquisitionManager.ActiveCameraChanged -= _HandleActiveCameraChangedEvent;

            IlluminationSettings.CollectionChanged -= _HandleIlluminationCollectionChanged;
            foreach (IlluminationSetting illuminationSetting in IlluminationSettings) {
                illuminationSetting.Name.ValuePropertyChanged -= _HandleIlluminationNameChanged;
            }
        }

        /// <summary>
        /// Nothing to do after initialization.
        /// </summary>
        public void PostInitialize() {
        }

        /// <summary>
        /// Detaches background correction before Shutdown runs.
        /// </summary>
        public void PreShutdown() {
            if (BackgroundCorrection != null) {
                BackgroundCorrection.UnsubscribeFromEvents();
            }
        }

        /// <summary>
        /// Shuts down the Acquisition Component
        /// </summary>
        public void Shutdown() {
            // Throws if the component is not active. Handlers are detached before the suite is
            // cleared and the manager is shut down, so no event reaches a half-torn-down
            // component.
            s_log.Info("AcquisitionComponent: Shutdown");
            if (!IsComponentActive) {
                throw new LogicFailureException("The AcquisitionComponent should not be shutdown when it is not initialized.");
            }

            // Shutdown acquisition object model and show unsupported features
            _UnsubscribeFromEvents();
            Clear();

            var acqManager = AcquisitionManager.Manager;
            acqManager.Shutdown();

            IsComponentActive = false;
            s_log.Info("AcquisitionComponent: Shutdown complete");
        }

        #endregion // New methods
    }

    /// <summary>
    /// Carries the acquisition token returned by BeginAcquisition and the dataset that was kept
    /// when that acquisition completed.
    /// </summary>
    [SuppressMessage("Microsoft.Naming", "CA1710:IdentifiersShouldHaveCorrectSuffix")]
    public class DatasetAcquiredEventArgs : EventArgs {
        public DatasetAcquiredEventArgs(int acquisitionId, IDataset dataset) {
            AcquisitionId = acquisitionId;
            Dataset = dataset;
        }
        
        public int AcquisitionId { get; private set; }
        public IDataset Dataset { get; private set; }
    }
}
