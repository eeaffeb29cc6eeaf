/*
 * Holds the settings of one acquisition channel as a parameter suite: name, exposure, illumination
 * setting, Z offset, acquisition and auto-expose frequency and rate, per-channel camera parameters
 * and per-channel device settings. The constructor builds every parameter and wires their
 * modifiable-state dependencies. Initialize must then supply the owning channel series and the
 * protocol queue, because MoveToPosition and Snap throw AcquisitionFailureException until those
 * are set. When the channel is moved to, its camera parameters, device settings, illumination and
 * Z offset are pushed as items onto that queue. The channel Exposure and an "Exposure" camera
 * parameter, when present, are kept equal in both directions. XML persistence stores the
 * illumination setting by name, and Close tears down dependencies and nulls the parameters.
 */
namespace BelleRo.Acquisition
{
    using System;
    using System.Collections.Generic;
    using System.Diagnostics.CodeAnalysis;
    using System.Linq;
    using System.Xml;
    using System.Xml.Linq;
    using BelleRo.ErrorHandling;
    using BelleRo.Globals;
    using BelleRo.Hardware;
    using BelleRo.Utilities.Parameters;
    using BelleRo.Utilities.Parameters.Windows;

    /// <summary>
    /// This class contain all the channel settings
    /// </summary>
    [SuppressMessage("Microsoft.Naming", "CA1710:IdentifiersShouldHaveCorrectSuffix")]
    public class ChannelSettings : ParameterSuite
    {
        #region Fields

        /// <summary>
        /// IDs handed to the parameter factories. ExposureID is also matched against camera
        /// parameter IDs to find the exposure camera parameter inside PerChannelCameraParameters.
        /// </summary>
        private const String _IlluminationSettingID = "ChannelIlluminationSetting";
        private const String _AutoExposeEnableStateAccessID = "AutoExposeEnableStateAccess";
        private const String _ChannelSettingNameID = "ChannelSettingName";
        internal const String ExposureID = "Exposure";
        private const String _PerChannelCameraParametersID = "PerChannelCameraParameters";
        private const String _PerChannelDeviceSettingItemsID = "PerChannelDeviceSettingItems";
        private const String _CenterOnlyID = "CenterOnly";
        private const String _ZOffsetID = "ZOffset";
        private const String _AcquisitionFrequencyID = "TimeFrequency";
        private const String _AcquisitionRateID = "AcquisitionRate";
        private const String _AutoExposeFrequencyID = "AutoExposeFrequency";
        private const String _AutoExposeRateID = "AutoExposeRate";
        private const String _IsAutoExposeUsedID = "IsAutoExposeUsed";
        private const String _AddDeviceID = "AddDevice";
        private const String _RemoveDeviceID = "RemoveDevice";
        private const String _ResourceFacilityName = "AcquisitionProtocol";

        /// <summary>
        /// Snapshot of the device settings, created with no container.
        /// StoreChannelDeviceParameterInformation fills it and RecallDeviceParameterInformation
        /// copies it back into PerChannelDeviceSettingItems.
        /// </summary>
        private CollectionParameter<ProtocolPerChannelDeviceSetting> _tempPerChannelDeviceSettingItems;
        /// <summary>
        /// Exposure per stage step while auto-expose runs. InitializeRunTimeExposure adds entries,
        /// SetRunTimeExposureFromAutoExposure updates them, GetRunTimeExposure reads them and
        /// CleanUpRunTimeExposure empties the dictionary.
        /// </summary>
        private Dictionary<int, double> _runTimeExposure;
        private IlluminationSetting _illuminationSetting;
        /// <summary>
        /// Makes StoreChannelDeviceParameterInformation take its snapshot only once until
        /// RecallDeviceParameterInformation resets the flag, so a second store cannot overwrite the
        /// saved values with edited ones.
        /// </summary>
        private Boolean _isDeviceParameterInformationSaved;
        /// <summary>
        /// Receives the camera, device, illumination and Z items. It is null until Initialize is
        /// called.
        /// </summary>
        private IProtocolQueue _protocolNextStepMoveQueue;
        private ChannelSeries _channelSeries;

        #endregion Fields

        #region Properties

        /// <summary>
        /// Gets the name of channel setting
        /// </summary>
        public ValueParameter<String> Name { get; private set; }

        /// <summary>
        /// Gets a setting for the exposure
        /// </summary>
        public ValueParameter<Double> Exposure { get; private set; }

        /// <summary>
        /// Gets the protocol camera parameters which are be able to adjust on channel level
        /// </summary>
        public CollectionParameter<ProtocolCameraParameter> PerChannelCameraParameters { get; private set; }

        /// <summary>
        /// Gets the collection of the settings for the devices
        /// </summary>
        public CollectionParameter<ProtocolPerChannelDeviceSetting> PerChannelDeviceSettingItems { get; private set; }

        /// <summary>
        /// Gets or sets the selected device setting item
        /// </summary>
        public String SelectedDeviceSettingName { get; set; }

        /// <summary>
        /// Gets the parameter for adding a device.
        /// </summary>
        public CommandParameter AddDevice { get; private set; }

        /// <summary>
        /// Gets the parameter for removing a device.
        /// </summary>
        public CommandParameter RemoveDevice { get; private set; }

        /// <summary>
        /// Its modifiable state mirrors IsAutoExposeUsed. The auto-expose rate, the auto-expose
        /// frequency and the three AutoExposeSetting values take their modifiability from it.
        /// </summary>
        private StateAccessParameter _AutoExposeEnableStateAccess { get; set; }

        /// <summary>
        /// Persisted name of the illumination setting. ToXml copies the live setting's name into
        /// it, and FromXml resolves the name back to a setting object.
        /// </summary>
        private ValueParameter<String> _IlluminationSettingName { get; set; }

        /// <summary>
        /// Gets or sets illumination and exposure setting
        /// </summary>
        public IlluminationSetting IlluminationSetting
        {
            get
            {
                return _illuminationSetting;
            }

            set
            {
                // Null and the current reference are both ignored, so assigning null never clears
                // the setting. A real change refreshes the background correction path first,
                // because that path is looked up by illumination name, and only then raises the
                // change event.
                if (_illuminationSetting != value && value != null)
                {
                    _illuminationSetting = value;
                    _GetBackgroundCorrectionFilePathFromApp();
                    RaisePropertyChangedEvent("IlluminationSetting");
                }
            }
        }

        /// <summary>
        /// _Initialize sets this to true and PushIlluminationSetting sets it to true again if it is
        /// false. Nothing in this class sets it to false.
        /// </summary>
        internal bool IsChannelDeviceInitialized { get; set; }

        #region Acquisition Settings

        /// <summary>
        /// Gets a flag that determined whether center only
        /// </summary>
        public ValueParameter<Boolean> CenterOnly { get; private set; }

        /// <summary>
        /// Gets the frequency of acquisition
        /// </summary>
        public FixedEnumParameter<TimeAcquisitionFrequency> AcquisitionFrequency { get; private set; }

        /// <summary>
        /// Gets an offset for the z axis.
        /// </summary>
        public ValueParameter<Double> ZOffset { get; private set; }

        /// <summary>
        /// Gets the acquisition rate as how many times to repeat an acquisition
        /// </summary>
        public ValueParameter<Int32> AcquisitionRate { get; private set; }

        /// <summary>
        /// Gets a flag that determined whether to expose automatically during acquisition
        /// </summary>
        public ValueParameter<Boolean> IsAutoExposeUsed { get; private set; }

        /// <summary>
        /// Gets the AutoExpose setting
        /// </summary>
        public AutoExposeSetting AutoExposeSetting { get; private set; }

        /// <summary>
        /// Gets the auto exposure rate.
        /// </summary>
        public ValueParameter<Int32> AutoExposeRate { get; private set; }

        /// <summary>
        /// Gets the auto exposure frequency.
        /// </summary>
        public FixedEnumParameter<AutoExposeFrequency> AutoExposeFrequency { get; private set; }

        #endregion Acquisition Settings

        /// <summary>
        /// Gets the suite of parameters required for display of channel auto expose settings.
        /// </summary>
        public ChannelAutoExposeSettingDisplaySuite AutoExposeSettingDisplay { get; private set; }

        /// <summary>
        /// Gets the display name of <see cref="IlluminationSetting"/>.
        /// </summary>
        public String IlluminationSettingDisplayName
        {
            get { return UserStrings.ChannelIlluminationSettingDisplayName; }
        }

        #endregion Properties

        #region Methods
        private void _Initialize()
        {
            // The dictionary is created before any parameter, so the run-time exposure methods
            // never see it null.
            _runTimeExposure = new Dictionary<Int32, Double>();

            _IlluminationSettingName = ValueParameter<String>.Create(
              container: this,
              id: _IlluminationSettingID,
              displayName: UserStrings.ChannelIlluminationSettingDisplayName,
              description: UserStrings.ChannelIlluminationSettingDescription,
              facets: Facets.UiModifiable | Facets.ModifiableInternally | Facets.Persistent,
              defaultValue: "< None >");

            // The setter calls _GetBackgroundCorrectionFilePathFromApp here, but
            // PerChannelCameraParameters is still null at this point, so that call does nothing.
            // If the manager returns null for "< None >", the setter ignores the value and
            // IlluminationSetting stays null.
            IlluminationSetting = AcquisitionManager.Manager.GetIlluminationSettingByName("< None >");

            Name = ValueParameter<String>.Create(
             container: this,
             id: _ChannelSettingNameID,
             displayName: UserStrings.ChannelDisplayName,
             description: UserStrings.ChannelDisplayDescription,
             facets: Facets.UiModifiable | Facets.Persistent,
             defaultValue: "< None >");

            PerChannelCameraParameters = CollectionParameter<ProtocolCameraParameter>.Create(
              container: this,
              id: _PerChannelCameraParametersID,
              displayName: UserStrings.PerChannelCameraParameters,
              description: UserStrings.PerChannelCameraParametersDescription);

            PerChannelDeviceSettingItems = CollectionParameter<ProtocolPerChannelDeviceSetting>.Create(
                container: this,
                id: _PerChannelDeviceSettingItemsID,
                displayName: String.Empty,
                description: String.Empty);

            // Uses the same ID as the live collection, but with container null it is kept apart
            // from this suite's parameters.
            _tempPerChannelDeviceSettingItems = CollectionParameter<ProtocolPerChannelDeviceSetting>.Create(
                container: null,
                id: _PerChannelDeviceSettingItemsID,
                displayName: String.Empty,
                description: String.Empty);

            Exposure = ValueParameter<Double>.Create(
                container: this,
                id: ExposureID,
                displayName: UserStrings.ExposureParameterDisplayName,
                description: UserStrings.ExposureParameterDescription,
                facets: Facets.UiModifiable | Facets.ModifiableInternally | Facets.Persistent,
                defaultValue: 100);

            #region Acquisition Settings

            CenterOnly = ValueParameter<Boolean>.Create(
                container: this,
                id: _CenterOnlyID,
                displayName: UserStrings.CenterOnlyDisplayName,
                description: UserStrings.CenterOnlyDescription,
                facets: Facets.UiModifiable | Facets.ModifiableInternally | Facets.Persistent,
                defaultValue: false);

            ZOffset = ValueParameter<Double>.Create(
                container: this,
                id: _ZOffsetID,
                displayName: UserStrings.ZOffsetDisplayName,
                description: UserStrings.ZOffsetDescription,
                facets: Facets.UiModifiable | Facets.ModifiableInternally | Facets.Persistent,
                defaultValue: 0);

            AcquisitionFrequency = FixedEnumParameter<TimeAcquisitionFrequency>.Create(
                container: this,
                name: _AcquisitionFrequencyID,
                displayName: UserStrings.AcquisitionFrequencyDisplayName,
                description: UserStrings.AcquisitionFrequencyDescription,
                facets: Facets.UiModifiable | Facets.ModifiableInternally | Facets.Persistent,
                defaultValue: (Int32)TimeAcquisitionFrequency.Once);

            // Unlike its neighbours this parameter has no UiModifiable facet. Whether it is
            // modifiable is switched by _UpdateAcquisitionRateModifiableState.
            AcquisitionRate = ValueParameter<Int32>.Create(
                container: this,
                id: _AcquisitionRateID,
                displayName: UserStrings.AcquisitionRateDisplayName,
                description: UserStrings.AcquisitionRateDescription,
                facets: Facets.ModifiableInternally | Facets.Persistent,
                defaultValue: 1);

            AutoExposeRate = ValueParameter<Int32>.Create(
              container: this,
              id: _AutoExposeRateID,
              displayName: UserStrings.AutoExposeRateDisplayName,
              description: UserStrings.AutoExposeRateDescription,
              facets: Facets.UiModifiable | Facets.ModifiableInternally | Facets.Persistent,
              defaultValue: 1);

            AutoExposeFrequency = FixedEnumParameter<AutoExposeFrequency>.Create(
              container: this,
              name: _AutoExposeFrequencyID,
              displayName: UserStrings.AutoExposeFrequencyDisplayName,
              description: UserStrings.AutoExposeFrequencyDescription,
              facets: Facets.UiModifiable | Facets.ModifiableInternally | Facets.Persistent,
              defaultValue: (Int32)BelleRo.Globals.AutoExposeFrequency.Once);

            IsAutoExposeUsed = ValueParameter<Boolean>.Create(
                container: this,
                id: _IsAutoExposeUsedID,
                displayName: UserStrings.IsAutoExposeUsedDisplayName,
                description: UserStrings.IsAutoExposeUsedDescription,
                facets: Facets.UiModifiable | Facets.ModifiableInternally | Facets.Persistent,
                defaultValue: false);

            // The command's argument is the device name. For RemoveDevice, the argument is the
            // setting item itself.
            AddDevice = CommandParameter.Create(
                container: this,
                id: _AddDeviceID,
                displayName: UserStrings.ChannelSettingsAddDeviceDisplayname,
                description: UserStrings.ChannelIlluminationSettingDescription,
                action: _AddDeviceSetting);

            RemoveDevice = CommandParameter.Create(
                container: this,
                id: _RemoveDeviceID,
                displayName: UserStrings.ChannelSettingsRemoveDeviceDisplayname,
                description: UserStrings.ChannelSettingRemoveDeviceDescription,
                action: _RemoveDeviceSetting);

            _AutoExposeEnableStateAccess = StateAccessParameter.Create(
              container: this, id: _AutoExposeEnableStateAccessID);

            // Each change of IsAutoExposeUsed re-evaluates the state access through
            // _HandleIsAutofocusUsedChanged.
            _AutoExposeEnableStateAccess.AddDependencyOn(
              dependedOn: IsAutoExposeUsed,
              dependentDelegate:
                _HandleIsAutofocusUsedChanged);

            AutoExposeSetting = new AutoExposeSetting();
            AddParameter(AutoExposeSetting);

            // The first call sets the initial state from the defaults and the dependency keeps it
            // in step afterwards. With the default Once frequency, which is not Temporal,
            // AutoExposeRate starts out not modifiable. The same applies to AcquisitionRate below.
            _UpdateAutoExposeRateModifiableState();
            AutoExposeRate.AddDependencyOn(AutoExposeFrequency, _SetModifiableStateOfAutoExposeRate);

            _UpdateAcquisitionRateModifiableState();
            AcquisitionRate.AddDependencyOn(AcquisitionFrequency, _SetModifiableStateOfAcquisitionRate);

            // These five parameters take their modifiability from the state access that
            // _UpdateAutoExposeSettingModifiableState sets below.
            AutoExposeRate.AddModifiableDependencyOn(_AutoExposeEnableStateAccess);
            AutoExposeFrequency.AddModifiableDependencyOn(_AutoExposeEnableStateAccess);
            AutoExposeSetting.InitialExposure.AddModifiableDependencyOn(_AutoExposeEnableStateAccess);
            AutoExposeSetting.MaximumExposure.AddModifiableDependencyOn(_AutoExposeEnableStateAccess);
            AutoExposeSetting.TargetIntensity.AddModifiableDependencyOn(_AutoExposeEnableStateAccess);

            // Copies IsAutoExposeUsed into the state access, which is false by default.
            _UpdateAutoExposeSettingModifiableState();

            #endregion Acquisition Settings

            // Hides and disables AddDevice when no position device is loaded.
            UpdateAddDeviceParameterAvailability();

            AutoExposeSettingDisplay = new ChannelAutoExposeSettingDisplaySuite(this);
            // No device snapshot exists yet, so the first StoreChannelDeviceParameterInformation
            // call will take one.
            _isDeviceParameterInformationSaved = false;
            IsChannelDeviceInitialized = true;
        }

        private void _RemoveDeviceSetting(Object settingItem)
        {
            // The as-cast yields null for any argument that is not a
            // ProtocolPerChannelDeviceSetting, so wrong types also raise ArgumentNullException
            // here.
            var protocolPerChannelDeviceSetting = settingItem as ProtocolPerChannelDeviceSetting;
            if (protocolPerChannelDeviceSetting == null)
            {
                throw new ArgumentNullException("settingItem");
            }

            // The item is unsubscribed before it leaves the collection, so it no longer reacts to
            // parameter property changes once it is removed.
            protocolPerChannelDeviceSetting.SubscribeToParameterPropertyChanged(false);
            PerChannelDeviceSettingItems.Remove(protocolPerChannelDeviceSetting);
        }

        /// <summary>
        /// Gets the setting of a device by the device name.
        /// </summary>
        /// <param name="deviceName">Name of the device</param>
        /// <returns>The device setting, or null when none exists for the name.</returns>
        public ProtocolPerChannelDeviceSetting GetDeviceSettingByName(String deviceName)
        {
            if (string.IsNullOrEmpty(deviceName))
            {
                return null;
            }

            // Device settings are looked up by the generated ID; for example, device "Stage" is
            // found under "Stage.position".
            var parameterId = _GenerateProtocolPerChannelDeviceParameterID(deviceName);

            if (!PerChannelDeviceSettingItems.ContainsId(parameterId))
            {
                return null;
            }

            return PerChannelDeviceSettingItems[parameterId];
        }

        /// <summary>
        /// Performs adding a device.
        /// </summary>
        /// <param name="name">Device name to add</param>
        /// <exception cref="ArgumentException">Name cannot be null or empty</exception>
        /// <exception cref="AcquisitionFailureException">Thrown when the device is not loaded</exception>
        private void _AddDeviceSetting(Object name)
        {
            // Steps run in order: validate the name, warn and return on a duplicate, require a
            // loaded position device, then create, subscribe and add the setting.
            var deviceName = name as String;

            if (String.IsNullOrEmpty(deviceName))
            {
                throw new ArgumentException("Device name cannot be null or empty");
            }

            var isDeviceAlreadyPresent = GetDeviceSettingByName(deviceName) != null;

            if (isDeviceAlreadyPresent)
            {
                // A duplicate only raises notification 1601 and returns without throwing.
                s_notificationHelper.Warning(1601);
                return;
            }

            var allChannelDeviceNames = _AllChannelDeviceNames;

            // Only names reported by the acquisition manager's position devices can be added.
            if (!allChannelDeviceNames.Contains(deviceName))
            {
                throw new AcquisitionFailureException("Cannot add device because the device is not loaded");
            }

            var deviceSettingToAdd = ProtocolPerChannelDeviceSetting.Create(deviceName);
            deviceSettingToAdd.SubscribeToParameterPropertyChanged(true);
            PerChannelDeviceSettingItems.Add(deviceSettingToAdd);
        }

        private void _HandleIsAutofocusUsedChanged(Facets facets)
        {
            // Only value changes matter here; changes to other facets are ignored.
            if (facets == Facets.Value)
            {
                _UpdateAutoExposeSettingModifiableState();
            }
        }

        /// <summary>
        /// Subscribes or unsubscribes every per-channel camera parameter and device setting in one
        /// call.
        /// </summary>
        internal void LinkToProtocolPerChannelParameterToDevice(Boolean shouldSubscribe)
        {
            LinkChannelCameraParameterToCamera(shouldSubscribe);
            LinkChannelDeviceParameterToDevice(shouldSubscribe);
        }

        internal void LinkChannelCameraParameterToCamera(Boolean shouldSubscribe)
        {
            foreach (var cameraParameter in PerChannelCameraParameters)
            {
                cameraParameter.SubscribeToParameterPropertyChanged(shouldSubscribe);
            }
        }

        internal void LinkChannelDeviceParameterToDevice(Boolean shouldSubscribe)
        {
            foreach (var deviceSettingItem in PerChannelDeviceSettingItems)
            {
                deviceSettingItem.SubscribeToParameterPropertyChanged(shouldSubscribe);
            }
        }

        internal void GetRunTimeExposure(Int32 stageStep, out Double exposure)
        {
            // A step that InitializeRunTimeExposure never recorded throws instead of returning a
            // default exposure.
            if (_runTimeExposure.ContainsKey(stageStep))
            {
                _runTimeExposure.TryGetValue(stageStep, out exposure);
                return;
            }

            throw new AcquisitionFailureException("Invalid stage step");
        }

        internal void InitializeRunTimeExposure(Int32 stageStep)
        {
            // Entries are recorded only while auto-expose is used, and only the first call for a
            // step seeds the value from Exposure. For example, with Exposure 100, calling this for
            // step 3 stores {3:100}; after auto-expose sets step 3 to 250, a further call for step
            // 3 keeps 250. With auto-expose off nothing is added, so GetRunTimeExposure for that
            // step throws.
            if (IsAutoExposeUsed.GetValue() && !_runTimeExposure.ContainsKey(stageStep))
            {
                var initialExposure = Exposure.GetValue();
                _runTimeExposure.Add(stageStep, initialExposure);
            }
        }

        internal void SetRunTimeExposureFromAutoExposure(Int32 stageStep, Double exposure)
        {
            // Only steps that were already initialized can be updated; unknown steps throw instead
            // of being added.
            if (!_runTimeExposure.ContainsKey(stageStep))
            {
                throw new AcquisitionFailureException("Invalid stage step");
            }

            _runTimeExposure[stageStep] = exposure;
        }

        internal void CleanUpRunTimeExposure()
        {
            _runTimeExposure.Clear();
        }

        #region Acquisition Settings Related

        private void _UpdateAcquisitionRateModifiableState()
        {
            // AcquisitionRate is editable only when the frequency is Temporal. SetIsModifiable is
            // called only when the state differs from the current one.
            var temporalModificationEnable = AcquisitionFrequency.GetValue() == (Int32)TimeAcquisitionFrequency.Temporal;
            var acquisitionRateParameter = AcquisitionRate;
            if (acquisitionRateParameter.GetIsModifiable() != temporalModificationEnable)
            {
                acquisitionRateParameter.SetIsModifiable(temporalModificationEnable);
            }
        }

        private void _UpdateAutoExposeRateModifiableState()
        {
            // Same rule for AutoExposeRate, using the auto-expose frequency.
            var temporalModifiableEnable = AutoExposeFrequency.GetValue() == (Int32)BelleRo.Globals.AutoExposeFrequency.Temporal;
            var autoExposeRateParameter = AutoExposeRate;
            if (autoExposeRateParameter.GetIsModifiable() != temporalModifiableEnable)
            {
                autoExposeRateParameter.SetIsModifiable(temporalModifiableEnable);
            }
        }

        private void _UpdateAutoExposeSettingModifiableState()
        {
            // The auto-expose parameters that depend on this state access follow it.
            _AutoExposeEnableStateAccess.SetIsModifiable(IsAutoExposeUsed.GetValue());
        }

        private void _SetModifiableStateOfAutoExposeRate(Facets obj)
        {
            // The Facets argument is ignored, so a change to any facet of the frequency
            // re-evaluates the rate.
            _UpdateAutoExposeRateModifiableState();
        }

        private void _SetModifiableStateOfAcquisitionRate(Facets obj)
        {
            _UpdateAcquisitionRateModifiableState();
        }
        #endregion Acquisition Settings Related

        #endregion Methods

        #region Constructors

        /// <summary>
        /// Constructor of ChannelSettings
        /// </summary>
        public ChannelSettings()
            : base(Guid.NewGuid().ToString(), UserStrings.ChannelSettingsDisplayName)
        {
            // The base suite receives a new GUID string as its ID, so no two instances share an
            // ID. The queue and channel series are still unset here.
            _Initialize();
        }

        internal void Initialize(ChannelSeries channelSeries, IProtocolQueue queue)
        {
            // These references are used by MoveToPosition, Snap, the background correction
            // methods, AddProtocolCameraParameter and RemoveProtocolCameraParameter.
            _channelSeries = channelSeries;
            _protocolNextStepMoveQueue = queue;
        }

        #endregion Constructors

        #region Public Methods

        internal void MoveToPosition()
        {
            if (_protocolNextStepMoveQueue == null)
            {
                throw new AcquisitionFailureException("Protocol Queue is null");
            }

            // Items are pushed in this order: camera parameters, device settings, illumination,
            // then the Z offset. This method does not call PushAllToHardwareQueue, unlike
            // ApplyDeviceSetting and ApplyIlluminationSetting.
            PushPerChannelCameraParameters();
            PushPerChannelDeviceSetting();
            PushIlluminationSetting();

            // The Z offset is applied as a relative move, and only when the Z-series motor reports
            // that it is connected.
            if (AcquisitionManager.Manager.ZSeriesZMotor.IsConnected)
            {
                Double zOffset = ZOffset.GetValue();
                _protocolNextStepMoveQueue.SetZRelative(zOffset);
            }
        }

        internal void PushPerChannelCameraParameters()
        {
            // The background correction path is refreshed first so the pushed camera item carries
            // the current path. Null entries are filtered out of the list.
            _GetBackgroundCorrectionFilePathFromApp();
            List<ProtocolCameraParameter> cameraParameterList = PerChannelCameraParameters.Where(
                cameraParameter => cameraParameter != null).ToList();
            var perChannelCameraSettingItem = new PerChannelCameraSettingItem(cameraParameterList);
            _protocolNextStepMoveQueue.Push(perChannelCameraSettingItem);
        }

        internal void PushPerChannelDeviceSetting()
        {
            // Every device setting is pushed as a PositionSettingItem in a single queue item.
            List<PositionSettingItem> deviceSettingItemsList = PerChannelDeviceSettingItems.Cast<PositionSettingItem>().ToList();
            var perChannelDeviceSettingItem = new PerChannelDeviceSettingItem(deviceSettingItemsList);
            _protocolNextStepMoveQueue.Push(perChannelDeviceSettingItem);
        }

        internal void PushIlluminationSetting()
        {
            // With no illumination setting nothing is pushed, but the initialized flag is still
            // set.
            if (IlluminationSetting != null)
            {
                var illuminationItem = new IlluminationItem(IlluminationSetting);
                _protocolNextStepMoveQueue.Push(illuminationItem);
            }

            if (!IsChannelDeviceInitialized)
            {
                IsChannelDeviceInitialized = true;
            }
        }

        // The following method is only called when the user enters the "channel" tab and clicks to turn on light source or load Nikon objective.
        internal void ApplyDeviceSetting()
        {
            // Pushes the device item, moves the queue to the hardware queue and then queues a wait
            // for all peripheral operations.
            PushPerChannelDeviceSetting();
            _protocolNextStepMoveQueue.PushAllToHardwareQueue();
            DeviceQueueManager.PushWaitForAllPeripheralOperations();
        }

        // The following method is only called when the user enters the "channel" tab and user changes the state of the light source from light source tab
        internal void ApplyIlluminationSetting()
        {
            // Same sequence as ApplyDeviceSetting, but for the illumination item.
            PushIlluminationSetting();
            _protocolNextStepMoveQueue.PushAllToHardwareQueue();
            DeviceQueueManager.PushWaitForAllPeripheralOperations();
        }

        /// <summary>
        /// Snaps an image.
        /// </summary>
        /// <permission cref="System.Security.PermissionSet">Requires: SecurityPermission for executing native code, Demand, Assert; and UIPermission for all windows, Demand, Assert.
        /// for DefaultAcquisitionManager related native code and initializing DefaultAcquisitionManager.</permission>
        internal void Snap()
        {
            var completionNotifier = AcquisitionManager.Manager.AcquisitionStatusMonitor;

            // Only one acquisition at a time: the snap is refused while the status monitor reports
            // that a snap is not available.
            if (!completionNotifier.IsSnapAvailable)
            {
                throw new AcquisitionFailureException("Cannot snap while another acquisition is active.");
            }

            if (completionNotifier.IsSnapAvailable)
            {
                if (_channelSeries == null)
                {
                    throw new AcquisitionFailureException("Channel series is null.");
                }

                // Makes this channel the selected one in its series before the asynchronous snap
                // starts. The method returns without waiting for the image.
                _channelSeries.ChannelSettingsCollection.SelectParameter(this);

                AcquisitionManager.Manager.AcquisitionSnap.AsynchronousSnap();
            }
        }
        #endregion Public Methods

        #region Camera Parameters Related
        private void _LinkExposureCameraParameterToChannelParameter(DeviceSettingItem cameraParameter)
        {
            // Acts only on the "Exposure" camera parameter, and only once it is in the collection.
            // AddProtocolCameraParameter therefore calls this after Add.
            if (PerChannelCameraParameters.ContainsId(ExposureID) && cameraParameter.ID == ExposureID)
            {
                if (Exposure.UiIsModifiable)
                {
                    // The camera's current value is copied into the channel Exposure, but only if
                    // Exposure is UI-modifiable.
                    Exposure.SetValue((Double)cameraParameter.Value.GetValueAsObject());
                }

                // Two-way link: a camera value change runs _UpdateExposure, and an Exposure change
                // runs _UpdateCameraParameterExposure.
                Exposure.AddDependencyOn(cameraParameter.Value, _UpdateExposure);
                cameraParameter.Value.AddDependencyOn(Exposure, _UpdateCameraParameterExposure);
            }
        }

        private void _UnlinkExposureCameraParameterToChannelParameter(DeviceSettingItem cameraParameter)
        {
            // RemoveProtocolCameraParameter calls this before removing the parameter, because the
            // ContainsId check here needs the parameter still present.
            if (PerChannelCameraParameters.ContainsId(ExposureID) && cameraParameter.ID == ExposureID)
            {
                Exposure.RemoveDependencyOn(cameraParameter.Value);
                cameraParameter.Value.RemoveDependencyOn(Exposure);
            }
        }

        internal void AddProtocolCameraParameter(ProtocolCameraParameter cameraParameter)
        {
            // Works on the object returned by Duplicate rather than the caller's parameter. An ID
            // that is already present is skipped silently.
            ProtocolCameraParameter clonedCameraParameter = cameraParameter.Duplicate();

            if (PerChannelCameraParameters.ContainsId(clonedCameraParameter.ID))
            {
                return;
            }

            if (_channelSeries != null)
            {
                // Subscribes only when this channel is the series' selected one, and ties the
                // value's modifiability to the series' SnapStateAccess. Without a series, neither
                // step happens.
                if (_channelSeries.ChannelSettingsCollection.SelectedParameter == this)
                {
                    clonedCameraParameter.SubscribeToParameterPropertyChanged(true);
                }

                clonedCameraParameter.Value.AddModifiableDependencyOn(_channelSeries.SnapStateAccess);
            }

            PerChannelCameraParameters.Add(clonedCameraParameter);
            _LinkExposureCameraParameterToChannelParameter(clonedCameraParameter);
        }

        internal void AddBackgroundCorrectionParameter()
        {
            // The background correction parameter is added at most once per channel.
            if (PerChannelCameraParameters.ContainsId("BackgroundCorrectionFileProtocolParameter"))
            {
                return;
            }

            CameraDevice activeCamera = HardwareManager.ActiveCamera;
            // It is added only when a series is set and the active camera has the background
            // correction file path parameter.
            if (_channelSeries != null
                    && activeCamera != null
                    && activeCamera.Parameters.ContainsKey("ZallevelProcessingSetBackgroundCorrectionFilePath"))
            {
                var bcParameter = new BackgroundCorrectionFileProtocolParameter(
                    HardwareManager.ActiveCameraName);

                PerChannelCameraParameters.Add(bcParameter);

                // The path is chosen by the current illumination setting's name.
                String filePath = _channelSeries.GetBackgroundFilePath(
                    IlluminationSetting.Name.GetValue());
                bcParameter.SetBackgroundPath(filePath);

                // Later path changes in the series call _GetBackgroundCorrectionFilePathFromApp
                // again for this channel.
                _channelSeries.BackgroundFilePathChanged += _HandleBackgroundFilePathChanged;
            }
        }

        private void _GetBackgroundCorrectionFilePathFromApp()
        {
            // The null check covers the call that the IlluminationSetting setter makes during
            // _Initialize, before the collection exists.
            if (PerChannelCameraParameters != null
                  && PerChannelCameraParameters.ContainsId("BackgroundCorrectionFileProtocolParameter"))
            {
                String filePath = _channelSeries.GetBackgroundFilePath(
                    IlluminationSetting.Name.GetValue());

                var cameraParameter =
                    PerChannelCameraParameters["BackgroundCorrectionFileProtocolParameter"]
                    as BackgroundCorrectionFileProtocolParameter;

                if (cameraParameter != null)
                {
                    cameraParameter.SetBackgroundPath(filePath);

                    // The path is always stored, but it is sent to the camera only when this
                    // channel is the selected one.
                    if (_channelSeries.ChannelSettingsCollection.SelectedParameter == this)
                    {
                        cameraParameter.SendParameterToCamera();
                    }
                }
            }
        }

        private void _HandleBackgroundFilePathChanged(Object sender, EventArgs e)
        {
            _GetBackgroundCorrectionFilePathFromApp();
        }

        private void _UpdateCameraParameterExposure(Facets facets)
        {
            // Channel Exposure to camera direction. Writing only when the two values differ ends
            // the back-and-forth between the two dependencies. For example, setting Exposure to
            // 200 while the camera holds 100 writes 200 to the camera; _UpdateExposure then finds
            // the values equal and stops.
            if (facets == Facets.Value && PerChannelCameraParameters.ContainsId(ExposureID))
            {
                var cameraParameterExposure = PerChannelCameraParameters[ExposureID];

                if (cameraParameterExposure == null)
                {
                    throw new AcquisitionFailureException(
                        "Exposure camera parameter does not exist in the channel setting");
                }

                if (cameraParameterExposure.Value.UiIsModifiable)
                {  // to make sure that channel setting is not apply while switching between tab
                    if (!Exposure.GetValue().Equals((Double)cameraParameterExposure.Value.GetValueAsObject()))
                    {
                        cameraParameterExposure.Value.SetValueAsObject(Exposure.GetValue());
                    }
                }
            }
        }

        private void _UpdateExposure(Facets facets)
        {
            // Camera to channel Exposure direction, with the same equality guard. It writes only
            // while Exposure is UI-modifiable.
            if (facets == Facets.Value && PerChannelCameraParameters.ContainsId(ExposureID))
            {
                var cameraParameterExposure = PerChannelCameraParameters[ExposureID];

                if (cameraParameterExposure == null)
                {
                    throw new AcquisitionFailureException(
                        "Exposure camera parameter does not exist in the channel setting");
                }

                if (Exposure.UiIsModifiable)
                {
                    if (!Exposure.GetValue().Equals((Double)cameraParameterExposure.Value.GetValueAsObject()))
                    {
                        Exposure.SetValue((Double)cameraParameterExposure.Value.GetValueAsObject());
                    }
                }
            }
        }
        #endregion

        internal void EnableZOffset(Boolean enableZOffset)
        {
            // Both the modifiable state and the visibility of ZOffset follow the flag; each is set
            // only when it differs.
            if (ZOffset.GetIsModifiable() != enableZOffset)
            {
                ZOffset.SetIsModifiable(enableZOffset);
            }

            if (ZOffset.GetIsVisible() != enableZOffset)
            {
                ZOffset.SetIsVisible(enableZOffset);
            }
        }

        internal void RemoveProtocolCameraParameter(String cameraParameterID)
        {
            // An empty or missing ID throws. The teardown order is: drop the snap dependency,
            // unsubscribe, unlink exposure while the parameter is still in the collection, then
            // remove it.
            if (string.IsNullOrEmpty(cameraParameterID))
            {
                throw new ArgumentNullException("cameraParameterID");
            }

            if (!PerChannelCameraParameters.ContainsId(cameraParameterID))
            {
                throw new AcquisitionFailureException(
                    "Cannot remove Camera parameter since it is not existed in setting ");
            }

            var cameraParameterToBeRemoved = PerChannelCameraParameters[cameraParameterID];
            cameraParameterToBeRemoved.Value.RemoveModifiableDependencyOn(_channelSeries.SnapStateAccess);
            cameraParameterToBeRemoved.SubscribeToParameterPropertyChanged(false);
            _UnlinkExposureCameraParameterToChannelParameter(cameraParameterToBeRemoved);
            PerChannelCameraParameters.Remove(cameraParameterToBeRemoved);
        }

        private void _UpdateParameterDependencies()
        {
            // Restores the modifiable states and the exposure link after FromXml, whose call to
            // _UnsubscribePerChannelItems cleared the camera value dependencies.
            _UpdateAcquisitionRateModifiableState();
            _UpdateAutoExposeRateModifiableState();
            _UpdateAutoExposeSettingModifiableState();

            foreach (var cameraParameter in PerChannelCameraParameters)
            {
                _LinkExposureCameraParameterToChannelParameter(cameraParameter);
            }
        }

        #region To/From Xml

        /// <summary>
        /// Writes this object to an Xml.
        /// </summary>
        /// <param name="xmlWriter">The xml writer into which this instance is serialized.</param>
        public override void ToXml(XmlWriter xmlWriter)
        {
            // The current illumination name is copied into the persisted parameter so the base
            // serializer writes it.
            _IlluminationSettingName.SetValue(IlluminationSetting.Name.GetValue());

            base.ToXml(xmlWriter);
        }

        /// <summary>
        /// Reads this object from XML.
        /// </summary>
        /// <param name="xmlElement">The XmlNode from which to set this Setting</param>
        public override void FromXml(XElement xmlElement)
        {
            // The current items are unsubscribed and their dependencies cleared before the base
            // loads the new values. The illumination setting is then resolved by name and the
            // dependencies rebuilt.
            _UnsubscribePerChannelItems();

            base.FromXml(xmlElement);

            _ApplyIlluminationSettingName();

            _UpdateParameterDependencies();
        }

        private void _ApplyIlluminationSettingName()
        {
            var acquisitionManager = AcquisitionManager.Manager;
            var illuminationSetting =
                acquisitionManager.GetIlluminationSettingByName(_IlluminationSettingName.GetValue());

            // An unknown name falls back to "< None >". If that lookup is also null, the setter
            // ignores it and the previous setting stays.
            IlluminationSetting = illuminationSetting ??
                                  acquisitionManager.GetIlluminationSettingByName(
                                      "< None >");
        }
        #endregion To/From Xml

        /// <summary>
        /// Clears the values of all parameters in this <see cref="ChannelSettings"/>.
        /// </summary>
        /// <permission cref="System.Security.PermissionSet">Requires: SecurityPermission for excuting natve code, Demand, Assert.</permission>
        internal void Close()
        {
            // Item unsubscription runs first because _UnsubscribePerChannelItems enumerates the
            // collections that are nulled below.
            _UnsubscribePerChannelItems();
            _tempPerChannelDeviceSettingItems.Clear();
            _tempPerChannelDeviceSettingItems = null;

            AddDevice.ClearAllDependencies();
            RemoveDevice.ClearAllDependencies();
            PerChannelCameraParameters = null;
            PerChannelDeviceSettingItems = null;

            ZOffset.ClearAllDependencies();
            ZOffset = null;

            CenterOnly.ClearAllDependencies();
            CenterOnly = null;

            Exposure.ClearAllDependencies();
            Exposure = null;

            AcquisitionFrequency.ClearAllDependencies();
            AcquisitionFrequency = null;

            AcquisitionRate.ClearAllDependencies();
            AcquisitionRate = null;

            Name.ClearAllDependencies();
            Name = null;

            IsAutoExposeUsed.ClearAllDependencies();
            IsAutoExposeUsed = null;

            AutoExposeFrequency.ClearAllDependencies();
            AutoExposeFrequency = null;

            AutoExposeRate.ClearAllDependencies();
            AutoExposeRate = null;

            // The display suite is closed before AutoExposeSetting, which it was built around, is
            // nulled.
            AutoExposeSettingDisplay.Close();

            AutoExposeSetting.MaximumExposure.ClearAllDependencies();
            AutoExposeSetting.InitialExposure.ClearAllDependencies();
            AutoExposeSetting.TargetIntensity.ClearAllDependencies();
            AutoExposeSetting = null;

            _illuminationSetting = null;

            _AutoExposeEnableStateAccess.ClearAllDependencies();

            // The base suite's Clear runs last, after every dependency this class added has been
            // cleared.
            Clear();
        }

        private void _UnsubscribePerChannelItems()
        {
            // Clears the camera and device subscriptions and the dependencies on their values. For
            // device settings this includes SerializeMoves.
            foreach (var cameraParameter in PerChannelCameraParameters)
            {
                cameraParameter.SubscribeToParameterPropertyChanged(false);
                cameraParameter.Value.ClearAllDependencies();
            }

            foreach (ProtocolPerChannelDeviceSetting deviceSetting in PerChannelDeviceSettingItems)
            {
                deviceSetting.SubscribeToParameterPropertyChanged(false);
                deviceSetting.Value.ClearAllDependencies();
                deviceSetting.SerializeMoves.ClearAllDependencies();
            }
        }

        internal void StoreChannelDeviceParameterInformation()
        {
            // Each live device setting is duplicated into the snapshot, then the live settings are
            // unsubscribed from their devices. Repeat calls are ignored until a recall.
            if (!_isDeviceParameterInformationSaved)
            {
                _tempPerChannelDeviceSettingItems.Clear();
                foreach (ProtocolPerChannelDeviceSetting deviceSetting in PerChannelDeviceSettingItems)
                {
                    _tempPerChannelDeviceSettingItems.Add((ProtocolPerChannelDeviceSetting)deviceSetting.Duplicate());
                }

                LinkChannelDeviceParameterToDevice(false);
                _isDeviceParameterInformationSaved = true;
            }
        }

        /// <summary>
        /// Warnings for this class use the acquisition protocol facility. Code 1601 marks a
        /// duplicate device.
        /// </summary>
        private static readonly NotificationHelper s_notificationHelper = new NotificationHelper(_ResourceFacilityName);

        private IList<String> _AllChannelDeviceNames
        {
            get
            {
                // The list is fetched again from the manager on every access, so it reflects the
                // devices loaded at that moment.
                return AcquisitionManager.Manager.GetAllPositionDeviceNames();
            }
        }

        internal void UpdateAddDeviceParameterAvailability()
        {
            var allChannelDeviceNames = _AllChannelDeviceNames;
            // Both the visibility and the modifiability of AddDevice are true exactly when at
            // least one position device is loaded.
            var anyDeviceIsLoaded = allChannelDeviceNames.Count > 0;
            AddDevice.SetIsModifiable(anyDeviceIsLoaded);
            AddDevice.SetIsVisible(anyDeviceIsLoaded);
        }

        private String _GenerateProtocolPerChannelDeviceParameterID(String deviceName)
        {
            // For example, "Stage" gives "Stage.position"; GetDeviceSettingByName relies on the
            // same format.
            return deviceName + ".position";
        }

        internal void RecallDeviceParameterInformation()
        {
            // The live items are replaced with duplicates of the snapshot, so the snapshot itself
            // is left unchanged. If no store preceded the call, the live collection ends up
            // holding whatever the snapshot holds, which is empty at first. The recalled items are
            // not subscribed here.
            PerChannelDeviceSettingItems.Clear();
            foreach (ProtocolPerChannelDeviceSetting tempDeviceSetting in _tempPerChannelDeviceSettingItems)
            {
                PerChannelDeviceSettingItems.Add((ProtocolPerChannelDeviceSetting)tempDeviceSetting.Duplicate());
            }
            // Allows the next StoreChannelDeviceParameterInformation to take a fresh snapshot.
            _isDeviceParameterInformationSaved = false;
            UpdateAddDeviceParameterAvailability();
        }
    }

}
