/*
 * Manages the channel step of an acquisition protocol. It holds a selectable list of
 * ChannelSettings and a list of ProtocolCameraSetting entries built from the loaded camera, and
 * keeps the two in step. Each camera setting is either shared by all channels or per-channel;
 * switching it adds or removes a copy of that parameter in every channel. The selected channel is
 * the one whose values are pushed to, and linked with, the camera and devices. During a run,
 * MoveToInitialPosition, MoveToNextPosition and MoveToPosition step a channel index, write it into
 * the protocol queue's plane location and call the optional inner series, while three state-access
 * parameters decide which channel parameters can be edited.
 */
#pragma warning disable 1591

namespace BelleRo.Acquisition
{
    using System;
    using System.Collections.Generic;
    using System.Collections.Specialized;
    using System.Xml.Linq;
    using System.Linq;
    using System.ComponentModel;

    using BelleRo.Globals;
    using BelleRo.StatusOutput;
    using BelleRo.Utilities;
    using BelleRo.Utilities.BaseTypes;
    using BelleRo.Utilities.Parameters;
    using System.Globalization;
    using BelleRo.Hardware;
    using BelleRo.ErrorHandling;

    /// <summary>
    /// Channel series of a protocol; the number of channels is its step count, and
    /// CollectionChanged keeps NumberOfSteps equal to the number of channel settings.
    /// </summary>
    [System.Diagnostics.CodeAnalysis.SuppressMessage("Microsoft.Naming", "CA1710:IdentifiersShouldHaveCorrectSuffix")]
    public class ChannelSeries : ProtocolSeriesBase, IProtocolSeriesInternal
    {
        #region Variables

        /// <summary>
        /// These IDs are passed to the Create calls in the constructor; _ChannelSeriesID goes to
        /// the base constructor as this series' own ID.
        /// </summary>
        private const string _ChannelSeriesID = "ChannelSeriesForProtocol";
        private const string _ChannelSettingsCollectionID = "ChannelSettingsCollection";
        private const string _CameraParameterCollectionID = "CameraParameterCollection";
        private const string _ZEnabledStateAccessID = "ZEnabledStateAccess";
        private const string _ZConnectedStateAccessID = "ZConnectedStateAccess";
        private const string _SnapStateAccessID = "SnapStateAccess";
        private const string _VariableNumberOfChannelsId = "VariableNumberOfChannels";

        /// <summary>
        /// Queue that receives hardware commands during stepping and selection; when it is null,
        /// the constructor adds no default channel.
        /// </summary>
        private readonly IProtocolQueue _protocolQueue;
        /// <summary>
        /// Camera parameter IDs that are always forced to be common to all channels; the
        /// constructor fills it with Binning only.
        /// </summary>
        private readonly List<string> _listNonPerChannelCameraParameters;
        /// <summary>
        /// Camera parameter IDs that become forced per-channel when IsPerChannelAllowed is true;
        /// the constructor fills it with Exposure only.
        /// </summary>
        private readonly List<string> _listPerChannelCameraParameters;
        /// <summary>
        /// Set by SetCameraChanged and cleared by RefreshCameraConnection, so a camera change leads
        /// to one rebuild of the camera parameters.
        /// </summary>
        private bool _isCameraChanged;
        /// <summary>
        /// Index into ChannelSettingsCollection of the channel being acquired; it stays within 0
        /// and Count - 1, and the movement methods throw when it does not.
        /// </summary>
        private int _currentPosition;
        /// <summary>
        /// When true, every channel added through AddChannel gets its auto-expose and acquisition
        /// timing parameters hidden and locked.
        /// </summary>
        private readonly bool _isInteractiveChannelSeries;

        #endregion

        #region Public Properties

        /// <summary>
        /// Nested series stepped inside each channel step; MoveToNextPosition asks it first and
        /// advances the channel only if it returns true.
        /// </summary>
        public override ProtocolSeriesBase InnerSeries { get; set; }

        /// <summary>
        /// Selection is significant: changing it unlinks the previous channel from the devices and
        /// pushes the new channel's settings to the hardware.
        /// </summary>
        public SelectableCollectionParameter<ChannelSettings> ChannelSettingsCollection { get; private set; }

        /// <summary>
        /// Its modifiable state depends on ZConnectedStateAccess (set in the constructor), and each
        /// channel's CenterOnly depends on it.
        /// </summary>
        internal StateAccessParameter ZEnabledStateAccess { get; private set; }

        /// <summary>
        /// Each channel's ZOffset becomes modifiable only when this state access is modifiable, and
        /// so does ZEnabledStateAccess.
        /// </summary>
        internal StateAccessParameter ZConnectedStateAccess { get; private set; }

        /// <summary>
        /// Gates most channel parameters and every IsPerChannel flag; while it is not modifiable,
        /// UpdateChannelNames leaves all names unchanged.
        /// </summary>
        public StateAccessParameter SnapStateAccess { get; private set; }

        /// <summary>
        /// Applies one flag to availability, modifiability and visibility together, so false both
        /// hides and locks the parameter.
        /// </summary>
        private static void _UpdateParameterState(ParameterBase parameter, bool isModifiable)
        {
            parameter.SetIsAvailable(isModifiable);
            parameter.SetIsModifiable(isModifiable);
            parameter.SetIsVisible(isModifiable);
        }
        /// <summary>
        /// Set once in the constructor; it decides whether Exposure is forced per-channel or
        /// whether every camera setting is forced common.
        /// </summary>
        public bool IsPerChannelAllowed { get; private set; }

        internal void SetCameraChanged()
        {
            _isCameraChanged = true;
        }
        internal void RefreshCameraConnection()
        {
            // Without the flag the call does nothing, so repeated calls after one camera change
            // rebuild only once.
            if (_isCameraChanged)
            {
                // Disconnecting first unsubscribes the old parameters from camera notifications
                // before UpdateCameraParameters closes and replaces them.
                DisconnectCameraParameters();
                UpdateCameraParameters();
                _isCameraChanged = false;
            }
        }

        public void AddChannel()
        {
            // FromXml sets this flag to true briefly so it can add a channel to a fixed-channel
            // protocol.
            if (!VariableNumberOfChannels.GetValue())
            {
                throw new AcquisitionFailureException("Cannot add channels on this channel series");
            }

            // Initialize gives the new channel its parent series and the protocol queue before any
            // of its parameters are touched.
            var channel = new ChannelSettings();
            channel.Initialize(this, _protocolQueue);

            // Interactive series hide and lock auto-expose and acquisition timing parameters on
            // every channel they add.
            if (_isInteractiveChannelSeries)
            {
                _UpdateParameterState(channel.AutoExposeFrequency, false);
                _UpdateParameterState(channel.AutoExposeRate, false);
                _UpdateParameterState(channel.CenterOnly, false);
                _UpdateParameterState(channel.AcquisitionFrequency, false);
                _UpdateParameterState(channel.AcquisitionRate, false);
            }
            else if (!VariableNumberOfChannels.GetValue() && ChannelSettingsCollection.Count == 1)
            {
                _UpdateParameterState(channel.CenterOnly, false);
                _UpdateParameterState(channel.AcquisitionFrequency, false);
                _UpdateParameterState(channel.AcquisitionRate, false);
            }

            // Adding raises CollectionChanged, which updates NumberOfSteps, the Z offset
            // editability and the channel names before the handler below is attached.
            ChannelSettingsCollection.Add(channel);
            // Lets an IlluminationSetting change on this channel trigger renaming and, for the
            // selected channel, applying the illumination.
            channel.PropertyChanged += _HandleChannelSettingsPropertyChanged;

            // The new channel gets a copy of every camera parameter that is already per-channel,
            // so it has the same per-channel parameters as the existing channels.
            foreach (var setting in CameraSettingsCollection.Where(s => s.IsPerChannel.GetValue()))
            {
                channel.AddProtocolCameraParameter(setting.CameraParameter);
            }

            channel.AddBackgroundCorrectionParameter();
            // Dependencies are wired last, once the per-channel camera parameters exist, so those
            // are tied to SnapStateAccess as well.
            _InitializeChannelSettingDependencies(channel);
        }

        internal event EventHandler<EventArgs> BackgroundFilePathChanged;

        public BackgroundFilePathSupplier GetBackgroundFilePath { get; set; }

        /// <summary>
        /// Raises BackgroundFilePathChanged so subscribers can re-read paths; with no subscribers
        /// it does nothing.
        /// </summary>
        public void RefreshBackgroundFilePaths()
        {
            if (BackgroundFilePathChanged != null)
            {
                BackgroundFilePathChanged(this, new EventArgs());
            }
        }

        internal void DisconnectCameraParameters()
        {
            _ShouldConnectToCamera(false);
        }

        internal void ConnectCameraParameters()
        {
            _ShouldConnectToCamera(true);
        }

        private void _ShouldConnectToCamera(bool shouldLink)
        {
            // Shared camera settings have a single parameter each, so all of them are subscribed
            // or unsubscribed.
            foreach (var cameraSetting in CameraSettingsCollection.Where(cameraSetting => !cameraSetting.IsPerChannel.GetValue()))
            {
                cameraSetting.CameraParameter.SubscribeToParameterPropertyChanged(shouldLink);
            }

            // For per-channel parameters only the selected channel's copies are touched; the other
            // channels' copies are left alone. With no selection, only the shared settings change.
            var channel = ChannelSettingsCollection.SelectedParameter;

            if (channel != null)
            {
                foreach (var cameraParameter in channel.PerChannelCameraParameters)
                {
                    cameraParameter.SubscribeToParameterPropertyChanged(shouldLink);
                }
            }
        }

        public void RemoveChannel(string channelName)
        {
            // Checks run in order: fixed channel count, then whether the name exists (first match
            // used), then whether it is the last channel, so at least one channel always remains.
            if (!VariableNumberOfChannels.GetValue())
            {
                throw new AcquisitionFailureException("Cannot remove channels on this channel series");
            }

            var channelSetting = ChannelSettingsCollection.FirstOrDefault(s => s.Name.GetValue() == channelName);
            if (channelSetting == null)
            {
                throw new ArgumentException(string.Format(CultureInfo.InvariantCulture, "No channel name {0} was found", channelName));
            }

            if (ChannelSettingsCollection.Count == 1)
            {
                throw new AcquisitionFailureException("Cannot remove the last channel");
            }

            _RemoveChannelSetting(channelSetting);
        }

        private void _RemoveChannelSetting(ChannelSettings settingToRemove)
        {
            // If the channel being removed is selected, the selection moves to the entry at index
            // 0 before removal.
            if (ChannelSettingsCollection.SelectedParameter == settingToRemove)
            {
                ChannelSettings firstValueOrDefault = ChannelSettingsCollection.Count > 0 ? ChannelSettingsCollection[0] : null;
                ChannelSettingsCollection.SelectParameter(firstValueOrDefault);
            }

            // The handler is detached before removal and the channel is closed after it, so the
            // removed channel no longer feeds renaming.
            settingToRemove.PropertyChanged -= _HandleChannelSettingsPropertyChanged;
            ChannelSettingsCollection.Remove(settingToRemove);
            settingToRemove.Close();
        }

        /// <summary>
        /// Reacts only to IlluminationSetting changes; any other property change is ignored.
        /// </summary>
        private void _HandleChannelSettingsPropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            // If the illumination setting of a channel has changed to a valid illumination device, 
            // which means the setting has being initialized, we need to update the channel name.

            if (e.PropertyName == "IlluminationSetting")
            {
                // Every channel is renamed, not just the sender, because one name change can shift
                // the numeric suffixes of later channels.
                UpdateChannelNames();

                // Only the selected channel applies its illumination at once; the other channels
                // keep the change until they are selected.
                if (sender == ChannelSettingsCollection.SelectedParameter)
                {
                    ChannelSettingsCollection.SelectedParameter.ApplyIlluminationSetting();
                }
            }
        }

        internal void UpdateChannelNames()
        {
            // Names are frozen while snapping is not allowed; channels without an
            // IlluminationSetting always keep their current name.
            if (!SnapStateAccess.GetIsModifiable())
            {
                return;
            }

            for (int i = 0; i < ChannelSettingsCollection.Count; i++)
            {
                var illuminationSetting = ChannelSettingsCollection[i].IlluminationSetting;

                if (illuminationSetting != null)
                {
                    var newName = illuminationSetting.Name.GetValue();
                    var counter = 0;
                    // The counter counts how many earlier channels share this illumination name.
                    // Three channels all named "DAPI" become "DAPI", "DAPI-1", "DAPI-2". Earlier
                    // channels without an IlluminationSetting are skipped.
                    for (int j = 0; j <= i - 1; j++)
                    {
                        var earlierSetting = ChannelSettingsCollection[j].IlluminationSetting;
                        if (earlierSetting != null && newName == earlierSetting.Name.GetValue())
                        {
                            counter++;
                        }
                    }

                    if (counter > 0)
                    {
                        newName += "-" + counter;
                    }

                    // SetValue on Name raises change notifications, but renaming never changes
                    // IlluminationSetting, so the handler does not loop.
                    ChannelSettingsCollection[i].Name.SetValue(newName);
                }
            }
        }

        public CollectionParameter<ProtocolCameraSetting> CameraSettingsCollection { get; private set; }

        public CollectionParameter<ProtocolCameraSetting> StreamingCameraSettingCollection
        {
            get
            {
                // A new collection with no parent is built on every get, holding the camera
                // settings whose parameter has streaming usage; UpdateCameraParameters raises a
                // change notification for this property after a rebuild.
                var streamingCameraSettingCollection = CollectionParameter<ProtocolCameraSetting>.Create(null, "StreamingCameraParameterCollection", string.Empty, string.Empty);
                foreach (ProtocolCameraSetting setting in CameraSettingsCollection.Where(setting => setting.CameraParameter.IsStreamingUsage))
                {
                    streamingCameraSettingCollection.Add(setting);
                }
                return streamingCameraSettingCollection;
            }
        }

        #endregion

        #region Parameter Collection Rebuilding

        private void _InitializeProtocolCameraSettings()
        {
            // Closes and clears every camera setting, then rebuilds from the camera currently
            // loaded.
            _CloseAllCameraSettingPerChannel();
            _UpdateCameraSettings();
        }

        private void _CloseAllCameraSettingPerChannel()
        {
            // Each setting loses its per-channel handler and SnapStateAccess dependency and is
            // closed before the collection is emptied.
            foreach (ProtocolCameraSetting setting in CameraSettingsCollection)
            {
                _CloseCameraSettingPerChannel(setting);
            }
            CameraSettingsCollection.Clear();
        }

        private static bool _IsAllowedAsCameraParameter(AcquisitionClientParameter clientParameter)
        {
            // The only filter is the internal-use flag; parameters that can't be modified are
            // filtered out by the caller.
            var isAvailable = !clientParameter.IsForInternalUseOnly;
            return isAvailable;
        }

        private void _UpdateCameraSettings()
        {
            // With no camera loaded nothing is added, so CameraSettingsCollection stays as it was,
            // which may be empty.
            if (AcquisitionManager.Manager.IsCameraLoaded)
            {
                var cameraCollection = AcquisitionManager.Manager.GetCameraParameterCollection();
                // Parameters whose ID is already in the collection are skipped, so settings loaded
                // from XML keep their values and are not duplicated.
                foreach (var cameraParameter in cameraCollection.Where(cp => cp.GetIsModifiable() && _IsAllowedAsCameraParameter(cp) && !CameraSettingsCollection.ContainsId(cp.ID)))
                {
                    var cameraSetting = new ProtocolCameraSetting(HardwareManager.ActiveCameraName, cameraParameter.ID);
                    CameraSettingsCollection.Add(cameraSetting);
                    _SubscribeCameraSettingPerChannel(cameraSetting);
                }

                foreach (ChannelSettings channelSettings in ChannelSettingsCollection)
                {
                    // Every channel gets a background correction parameter again once the camera
                    // parameters exist.
                    channelSettings.AddBackgroundCorrectionParameter();
                }

                // Removal comes before the per-channel setup, so the excluded sequence parameters
                // are never made per-channel.
                _RemoveCameraParametersFromCameraSetting();
                _ConfigurePerChannelAndNonPerChannelSettings();
            }
        }

        private void _RemoveCameraParametersFromCameraSetting()
        {
            // Camera sequence and hard-disk parameters are removed from the protocol camera
            // settings whenever they are present.
            var list = new List<string>
                    {
                        "SequenceCircularModeEnable",
                        "SequenceToHardDiskEnable",
                        "SequenceHardDiskFilePath",
                        "SequenceHardDiskFootprintInBytes",
                        "SequenceHardDiskTmpFootprintInBytes"
                    };
            foreach (var id in list.Where(i => CameraSettingsCollection.ContainsId(i)).Select(i => CameraSettingsCollection[i]))
            {
                // Each match is unsubscribed and closed before it is removed from the collection.
                _CloseCameraSettingPerChannel(id);
                CameraSettingsCollection.Remove(id);
            }
        }

        private void _ConfigurePerChannelAndNonPerChannelSettings()
        {
            // Three cases. Exposure, when per-channel is allowed and the parameter is available
            // and not streaming, is forced per-channel and hidden. Binning, streaming parameters,
            // or every setting when per-channel is not allowed, are forced common and hidden. All
            // the rest keep a visible flag the user can edit.
            foreach (ProtocolCameraSetting setting in CameraSettingsCollection)
            {
                if (IsPerChannelAllowed && _listPerChannelCameraParameters.Contains(setting.ID) && !setting.CameraParameter.IsStreamingUsage && setting.CameraParameter.IsAvailable)
                {
                    if (!setting.IsPerChannel.GetValue())
                    {
                        // We want setting the value will trigger the ProtocolCameraSetting Handler that adds the parameter to all channel
                        setting.IsPerChannel.ForceSetValue(true);
                    }
                    // After the flag is forced on, the user can no longer switch it back, and the
                    // shared value and name are hidden because each channel shows its own copy.
                    setting.IsPerChannel.SetIsAvailable(false);
                    setting.IsPerChannel.SetIsModifiable(false);
                    setting.IsPerChannel.SetIsVisible(false);
                    setting.IsPerChannel.SetIsModifiable(false);
                    setting.CameraParameter.Value.SetIsVisible(false);
                    setting.CameraParameter.ParameterName.SetIsVisible(false);
                }
                else if (_listNonPerChannelCameraParameters.Contains(setting.ID) || setting.CameraParameter.IsStreamingUsage || !IsPerChannelAllowed)
                {
                    if (setting.IsPerChannel.GetValue())
                    {
                        // The flag is cleared while it is modifiable, which raises
                        // CameraSettingPerChannelChanged and removes the per-channel copies; it is
                        // then locked and hidden.
                        setting.IsPerChannel.SetIsModifiable(true);
                        setting.IsPerChannel.SetValue(false);
                    }
                    setting.IsPerChannel.SetIsAvailable(false);
                    setting.IsPerChannel.SetIsModifiable(false);
                    setting.IsPerChannel.SetIsVisible(false);
                }
                else
                {
                    setting.IsPerChannel.SetIsModifiable(true);
                    setting.IsPerChannel.SetIsVisible(true);
                }

            }

            // With per-channel disabled, Exposure is moved to the top of the shared list.
            if (!IsPerChannelAllowed)
            {
                _MoveExposureToTop();
            }
        }

        private void _HandlePerChannelChanged(object sender, CameraSettingPerChannelChangedEventArgs e)
        {
            // Makes every channel match the flag: adds the camera parameter where it is missing,
            // or removes it where it is present. Because of the ContainsId checks, a repeated
            // event changes nothing.
            foreach (ChannelSettings channel in ChannelSettingsCollection)
            {
                if (e.IsPerChannel)
                {
                    if (!channel.PerChannelCameraParameters.ContainsId(e.CameraParameterID))
                    {
                        channel.AddProtocolCameraParameter(e.EventCameraParameter);
                    }
                }
                else
                {
                    if (channel.PerChannelCameraParameters.ContainsId(e.CameraParameterID))
                    {
                        channel.RemoveProtocolCameraParameter(e.CameraParameterID);
                    }
                }
            }
        }

        private void _MoveExposureToTop()
        {
            int index = 0;
            // Takes the index of the last setting with ID Exposure. If there is none, index stays
            // 0 and Move(0, 0) leaves the order unchanged. For example, with Exposure at index 3
            // of 5, it moves to 0 and the entries at 0 to 2 each move down one place.
            foreach (var cameraSetting in CameraSettingsCollection.Where(cameraSetting => cameraSetting.ID == "Exposure"))
            {
                index = CameraSettingsCollection.IndexOf(cameraSetting);
            }
            if (CameraSettingsCollection.Count > 0)
            {
                CameraSettingsCollection.Move(index, 0);
            }
        }

        internal void UpdateCameraParameters()
        {
            // Each channel is unlinked from the camera and its per-channel copies are cleared
            // before the shared settings are rebuilt; _HandlePerChannelChanged then adds fresh
            // copies back.
            foreach (ChannelSettings channel in ChannelSettingsCollection)
            {
                _LinkChannelToCamera(channel, false);
                channel.PerChannelCameraParameters.Clear();
            }
            _InitializeProtocolCameraSettings();
            // StreamingCameraSettingCollection is computed on every get, so an explicit
            // notification is needed for bound views to re-read it.
            RaisePropertyChangedEvent("StreamingCameraSettingCollection");
        }

        #endregion

        #region Protocol Series Interface

        public ValueParameter<bool> VariableNumberOfChannels { get; private set; }

        #endregion

        #region Constructor

        internal ChannelSeries(IProtocolQueue protocolQueue, bool isInteractiveChannelSeries, bool isPerChannelAllowed)
            : base(_ChannelSeriesID)
        {
            // The series is marked used, and that flag is persisted, so a channel series always
            // takes part in the protocol.
            IsPerChannelAllowed = isPerChannelAllowed;
            IsSeriesUsed.SetIsPersistent(true);
            IsSeriesUsed.SetValue(true);
            _isInteractiveChannelSeries = isInteractiveChannelSeries;

            CameraSettingsCollection = CollectionParameter<ProtocolCameraSetting>.Create(this, _CameraParameterCollectionID, _CameraParameterCollectionID, _CameraParameterCollectionID);

            ChannelSettingsCollection = SelectableCollectionParameter<ChannelSettings>.Create(this, _ChannelSettingsCollectionID, UserStrings.ChannelSettingsDisplayName, UserStrings.ChannelSettingsDescription);
            // The selection isn't saved with the protocol; FromXml ends with no channel selected.
            ChannelSettingsCollection.IsSelectionPersisted = false;
            ZEnabledStateAccess = StateAccessParameter.Create(this, _ZEnabledStateAccessID, Facets.DefaultFlags);
            ZConnectedStateAccess = StateAccessParameter.Create(this, _ZConnectedStateAccessID, Facets.DefaultFlags);
            SnapStateAccess = StateAccessParameter.Create(this, _SnapStateAccessID, Facets.DefaultFlags);
            // ZEnabledStateAccess can be modified only while ZConnectedStateAccess can, so Z
            // centering follows the Z connection state.
            ZEnabledStateAccess.AddModifiableDependencyOn(ZConnectedStateAccess);
            _protocolQueue = protocolQueue;

            _listNonPerChannelCameraParameters = new List<string> { "Binning" };
            _listPerChannelCameraParameters = new List<string> { "Exposure" };

            VariableNumberOfChannels = ValueParameter<bool>.Create(this, _VariableNumberOfChannelsId, string.Empty, string.Empty, true);

            // Handlers are attached before the first AddChannel, so adding it already updates
            // NumberOfSteps and names, and selecting it runs the selection handlers.
            SubscribeSelectChannelEvent();
            ChannelSettingsCollection.CollectionChanged += _HandleChannelSeriesCollectionChanged;
            // A series built without a queue starts with no channels; otherwise it starts with one
            // channel, selected.
            if (_protocolQueue != null)
            {
                AddChannel();
                ChannelSettingsCollection.SelectParameter(ChannelSettingsCollection[0]);
            }

            _isCameraChanged = false;
        }

        /// <summary>
        /// Before the selection moves away, the previous channel's per-channel parameters are
        /// unlinked from the device, so the new channel's values don't write to them.
        /// </summary>
        private static void _HandleSelectedChannelChanging(object sender, SelectedParameterChangingEventArgs<ChannelSettings> args)
        {
            var channel = args.PreviousSelectedParameter;
            if (channel != null)
            {
                channel.LinkToProtocolPerChannelParameterToDevice(false);
            }
        }

        private static void _LinkChannelToCamera(ChannelSettings channel, bool shouldLink)
        {
            if (channel == null)
            {
                return;
            }

            channel.LinkChannelCameraParameterToCamera(shouldLink);
        }

        private void _HandleSelectedChannelChanged(object sender, SelectedParameterChangedEventArgs<ChannelSettings> args)
        {
            // First the new channel's device, illumination and camera settings are pushed to the
            // hardware, and then its per-channel parameters are linked to the device.
            _ApplySelectedChannelSettings(true, true);

            ChannelSettings channel = args.NewSelectedParameter;
            if (channel != null)
            {
                channel.LinkToProtocolPerChannelParameterToDevice(true);
            }
        }

        private void _ApplySelectedChannelSettings(bool pushIlluminationSetting, bool pushDeviceSetting)
        {
            // Nothing is pushed unless a channel is selected and a camera is loaded.
            if (ChannelSettingsCollection.SelectedParameter != null && AcquisitionManager.Manager.IsCameraLoaded)
            {
                ChannelSettings currentSelectedChannel = ChannelSettingsCollection.SelectedParameter;
                
                if (pushDeviceSetting)
                {
                    // Order is device settings, illumination, then camera parameters; the queue is
                    // then flushed to hardware and a wait for all peripheral operations is queued.
                    currentSelectedChannel.PushPerChannelDeviceSetting();
                }
                if (pushIlluminationSetting)
                {
                    currentSelectedChannel.PushIlluminationSetting();
                }
                currentSelectedChannel.PushPerChannelCameraParameters();
                _protocolQueue.PushAllToHardwareQueue();
                DeviceQueueManager.PushWaitForAllPeripheralOperations();
            }
        }

        public void SelectChannel(string channelName)
        {
            // Compares names exactly with string.Equals; if several channels share the name, the
            // last match is selected.
            ChannelSettings channelToBeSelected = null;
            foreach (ChannelSettings settings in ChannelSettingsCollection.Where(settings => string.Equals(settings.Name.GetValue(), channelName)))
            {
                channelToBeSelected = settings;
            }

            if (channelToBeSelected != null)
            {
                ChannelSettingsCollection.SelectParameter(channelToBeSelected);
                return;
            }

            // Also reached when the collection is empty.
            throw new System.ArgumentException(string.Format(CultureInfo.InvariantCulture, "No channel name {0} was found", channelName));
        }

        private void _UpdateChannelSettingsZOffsetModifiableState()
        {
            // The first channel gets EnableZOffset(false) and every later channel gets true. With
            // three channels the calls are false, true, true.
            var isFirst = false;
            foreach (var channelSettings in ChannelSettingsCollection)
            {
                channelSettings.EnableZOffset(isFirst);
                isFirst = true;
            }
        }

        private void _HandleChannelSeriesCollectionChanged(object sender, NotifyCollectionChangedEventArgs e)
        {
            // Runs on every add, remove or move, so the step count always matches the number of
            // channels.
            NumberOfSteps.SetValue(ChannelSettingsCollection.Count);
            _UpdateChannelSettingsZOffsetModifiableState();
            UpdateChannelNames();
        }

        public override void MoveToInitialPosition()
        {
            // At least one channel must exist, since index 0 is read below.
            _currentPosition = 0;

            // Update parameters
            var position = _protocolQueue.PlaneLocation;
            position.ChannelStep = 0;
            //Enqueue a z movement to zero position 
            _protocolQueue.SetZRelative(0);

            foreach (ChannelSettings channelSettings in ChannelSettingsCollection)
            {
                // Every channel's run-time exposure is cleared before the first channel's position
                // is applied.
                channelSettings.CleanUpRunTimeExposure();
            }
            ChannelSettingsCollection[_currentPosition].MoveToPosition();
            if (InnerSeries != null)
            {
                // The inner series is reset after this series has moved to its first channel.
                InnerSeries.MoveToInitialPosition();
            }
        }

        public override bool MoveToNextPosition()
        {
            // The inner series is stepped first; the channel advances only once the inner series
            // returns true.
            if (InnerSeries != null)
            {
                if (!InnerSeries.MoveToNextPosition())
                {
                    // Inner series indicates that we should return to inital position
                    return false;
                }
            }

            // Wraps modulo NumberOfSteps. With three channels, 0 goes to 1, 1 to 2 and 2 to 0.
            // With one channel the result is always 0.
            _currentPosition = (_currentPosition + 1) % NumberOfSteps.GetValue();
            if (_currentPosition >= ChannelSettingsCollection.Count)
            {
                throw new AcquisitionFailureException("Wrong channel position");
            }

            var position = _protocolQueue.PlaneLocation;
            position.ChannelStep = _currentPosition;

            // With a single channel, the channel's position is applied only by
            // MoveToInitialPosition, not on each step.
            if (ChannelSettingsCollection.Count > 1)
            {
                ChannelSettingsCollection[_currentPosition].MoveToPosition();
            }
            // If any channel has a non-zero Z offset, a Z move is queued whose position the
            // protocol queue's CalculateZPosition works out.
            var containsZOffset = ChannelSettingsCollection.Any(item => item.ZOffset.GetValue() != 0);
            if (containsZOffset)
            {
                var zDevice = PositionSettingItem.Create(AcquisitionManager.Manager.ZSeriesZMotor.DeviceName);
                var channelMoveCmd = new ZPositionSettingItem(_protocolQueue.CalculateZPosition, zDevice);
                _protocolQueue.Push(channelMoveCmd);
            }

            // if there is only one channel is this channel series (channel series = 1) and 
            // this series is not the inner most series (inner series exist), 
            // the _currentPosition will always equal to 0 which is not correct anymore.
            // So we should return status that complete by itself.
            return _currentPosition == 0;
        }

        void IProtocolSeriesInternal.MoveToPosition(PlaneLocation position)
        {
            // The step is checked against NumberOfSteps before the inner series moves, and against
            // the channel count after it, so a bad step throws before this series changes any
            // state.
            if (position.ChannelStep < 0 ||
                position.ChannelStep >= NumberOfSteps.GetValue())
            {
                throw new AcquisitionFailureException("MoveToPosition ChannelStep is out-of-range.");
            }

            IProtocolSeriesInternal internalSeries = InnerSeries as IProtocolSeriesInternal;
            if (internalSeries != null)
            {
                internalSeries.MoveToPosition(position);
            }

            // The channel index is taken directly from the requested location and written back to
            // the queue's plane location before the channel is moved.
            _currentPosition = position.ChannelStep;

            if (_currentPosition < 0 || _currentPosition >= ChannelSettingsCollection.Count)
            {
                throw new AcquisitionFailureException("Wrong channel position");
            }

            var playPosition = _protocolQueue.PlaneLocation;
            playPosition.ChannelStep = _currentPosition;

            ChannelSettingsCollection[_currentPosition].MoveToPosition();
        }

        void IProtocolSeriesInternal.AcquisitionComplete()
        {
            // Only passes completion on to an inner series that implements the internal interface.
            IProtocolSeriesInternal internalSeries = InnerSeries as IProtocolSeriesInternal;
            if (internalSeries != null)
            {
                internalSeries.AcquisitionComplete();
            }

            // Not do anything now
        }

        private bool _IsContainsName(IEnumerable<IlluminationSetting> illuminationSettingCollection, string name)
        {
            // Compares names exactly and case-sensitively with Equals.
            return illuminationSettingCollection.Any(setting => setting.Name.GetValue().Equals(name));
        }

        internal void VerifyIlluminationSettingName()
        {
            // Each channel keeps its illumination name if the manager still has a setting with
            // that name; otherwise it is reset to "< None >".
            foreach (var channelSetting in ChannelSettingsCollection)
            {
                var acManager = AcquisitionManager.Manager;
                channelSetting.IlluminationSetting = acManager.GetIlluminationSettingByName(_IsContainsName(acManager.IlluminationSettingCollection, channelSetting.IlluminationSetting.Name.GetValue()) ? channelSetting.IlluminationSetting.Name.GetValue() : "< None >");
            }
        }

        public void SnapSingleChannel(string channelName)
        {
            // If several channels share the name, the last match is snapped; if none match, an
            // ArgumentException is thrown.
            ChannelSettings channelToBeSnapped = null;
            foreach (var channel in ChannelSettingsCollection.Where(channel => channelName == channel.Name.GetValue()))
            {
                channelToBeSnapped = channel;
            }

            if (channelToBeSnapped != null)
            {
                channelToBeSnapped.Snap();
                return;
            }

            throw new ArgumentException(string.Format(CultureInfo.InvariantCulture, "No channel name {0} was found", channelName));
        }

        // This section is used for adding dependency and setting up
        // common and special dependencies in this object

        private void _InitializeChannelSettingDependencies(ChannelSettings settings)
        {
            // ZOffset needs both a connected Z and snap access; CenterOnly needs both Z enabled
            // and snap access.
            settings.ZOffset.AddModifiableDependencyOn(ZConnectedStateAccess);
            settings.CenterOnly.AddModifiableDependencyOn(ZEnabledStateAccess);
            settings.Exposure.AddModifiableDependencyOn(SnapStateAccess);
            settings.AcquisitionFrequency.AddModifiableDependencyOn(SnapStateAccess);
            settings.AcquisitionRate.AddModifiableDependencyOn(SnapStateAccess);
            settings.CenterOnly.AddModifiableDependencyOn(SnapStateAccess);
            settings.AddDevice.AddModifiableDependencyOn(SnapStateAccess);
            settings.RemoveDevice.AddModifiableDependencyOn(SnapStateAccess);
            settings.ZOffset.AddModifiableDependencyOn(SnapStateAccess);
            settings.Name.AddModifiableDependencyOn(SnapStateAccess);
            settings.IsAutoExposeUsed.AddModifiableDependencyOn(SnapStateAccess);
            settings.AutoExposeFrequency.AddModifiableDependencyOn(SnapStateAccess);
            settings.AutoExposeRate.AddModifiableDependencyOn(SnapStateAccess);
            settings.AutoExposeSetting.InitialExposure.AddModifiableDependencyOn(SnapStateAccess);
            settings.AutoExposeSetting.MaximumExposure.AddModifiableDependencyOn(SnapStateAccess);
            settings.AutoExposeSetting.TargetIntensity.AddModifiableDependencyOn(SnapStateAccess);
            // A fixed series with one channel already present hides and locks CenterOnly and the
            // acquisition timing parameters of the channel being set up.
            if (!VariableNumberOfChannels.GetValue() && ChannelSettingsCollection.Count == 1)
            {
                _UpdateParameterState(settings.CenterOnly, false);
                _UpdateParameterState(settings.AcquisitionFrequency, false);
                _UpdateParameterState(settings.AcquisitionRate, false);
            }
            // Only per-channel camera parameters and device settings that exist at this moment are
            // tied to SnapStateAccess.
            foreach (ProtocolCameraParameter cameraParameter in settings.PerChannelCameraParameters)
            {
                cameraParameter.Value.AddModifiableDependencyOn(SnapStateAccess);
            }
            foreach (ProtocolPerChannelDeviceSetting channelDeviceSetting in settings.PerChannelDeviceSettingItems)
            {
                channelDeviceSetting.Value.AddModifiableDependencyOn(SnapStateAccess);
                channelDeviceSetting.SerializeMoves.AddModifiableDependencyOn(SnapStateAccess);
            }
        }

        private void _InitializeChannelSettings()
        {
            // Runs after an XML load: each channel loaded from XML is hooked for renaming,
            // initialized with this series and the queue, and given its dependencies.
            foreach (var channel in ChannelSettingsCollection)
            {
                channel.PropertyChanged += _HandleChannelSettingsPropertyChanged;
                channel.Initialize(this, _protocolQueue);
                _InitializeChannelSettingDependencies(channel);
            }

            // Clearing first means the check below always selects the first channel when at least
            // one exists, which runs the selection handlers for it.
            ChannelSettingsCollection.SelectedParameter = null;

            if (ChannelSettingsCollection.SelectedParameter == null && ChannelSettingsCollection.Count >= 1)
            {
                ChannelSettingsCollection.SelectParameter(ChannelSettingsCollection[0]);
            }

            // All handlers and dependencies are removed first, so the subscribe step below never
            // attaches twice.
            foreach (var cameraSetting in CameraSettingsCollection)
            {
                cameraSetting.CameraSettingPerChannelChanged -= _HandlePerChannelChanged;
                cameraSetting.IsPerChannel.RemoveModifiableDependencyOn(SnapStateAccess);
            }
            var cameraSettingsToRemove = new List<ProtocolCameraSetting>();
            foreach (var cameraSetting in CameraSettingsCollection)
            {
                // Settings whose camera parameter has no value are collected and removed after the
                // loop, so the collection isn't changed while it is being enumerated.
                if (cameraSetting.CameraParameter.Value == null)
                {
                    cameraSettingsToRemove.Add(cameraSetting);
                    continue;
                }
                _SubscribeCameraSettingPerChannel(cameraSetting);
            }
            foreach (var cameraSetting in cameraSettingsToRemove)
            {
                _CloseCameraSettingPerChannel(cameraSetting);
                CameraSettingsCollection.Remove(cameraSetting);
            }
            // Camera parameters not found in the loaded settings are then added from the current
            // camera.
            _UpdateCameraSettings();
            _UpdateChannelSettingsZOffsetModifiableState();
        }

        private void _SubscribeCameraSettingPerChannel(ProtocolCameraSetting setting)
        {
            setting.CameraSettingPerChannelChanged += _HandlePerChannelChanged;
            setting.IsPerChannel.AddModifiableDependencyOn(SnapStateAccess);
        }

        private void _CloseCameraSettingPerChannel(ProtocolCameraSetting setting)
        {
            setting.CameraSettingPerChannelChanged -= _HandlePerChannelChanged;
            setting.IsPerChannel.RemoveModifiableDependencyOn(SnapStateAccess);
            setting.Close();
        }

        public override void FromXml(XElement xmlElement)
        {
            // Every existing channel is unhooked, removed and closed before the base class loads
            // the XML.
            while (ChannelSettingsCollection.Count > 0)
            {
                _RemoveChannelSetting(ChannelSettingsCollection[0]);
            }
            // Camera settings are closed here as well, so none stays subscribed after the load.
            _CloseAllCameraSettingPerChannel(); // This is necessary as the underlying collection was cleared but camera setting is still connected to device.
            base.FromXml(xmlElement);

            //In the case of an old protocol where our channel collection was 0, we must add a channel
            if(ChannelSettingsCollection.Count == 0)
            {
                // A protocol with no channels gets one added. VariableNumberOfChannels is set to
                // true briefly because AddChannel throws otherwise, then it is restored.
                bool wasVariableChannel = VariableNumberOfChannels.GetValue();
                VariableNumberOfChannels.SetValue(true);
                AddChannel();
                VariableNumberOfChannels.SetValue(wasVariableChannel);
            }

            // Sequence and hard-disk parameters loaded from XML are removed before the channels
            // and camera settings are initialized.
            _RemoveCameraParametersFromCameraSetting();
            _InitializeChannelSettings();
            // The load ends with no channel selected, even though _InitializeChannelSettings
            // selected the first one.
            ChannelSettingsCollection.SelectedParameter = null;
        }

        internal void SelectActiveChannelApplyCameraParametersWithoutMovingDevice()
        {
            // Selection handlers are detached so the selection below does not link or push device
            // settings through _HandleSelectedChannelChanged.
            UnsubscribeSelectChannelEvent();
            // Preference to the undermined channel, we will do the selection based on the name. 
            // For old protocol, the undermined channel is not explicitly designated. Therefore, 
            // we use the special channel for the selection
            // Only select channel when we want to move the device otherwise, 
            // we will get a wrong position where the z offset is still in. (bug# 1574)
            var channelSetting = ChannelSettingsCollection.FirstOrDefault(s => s.IlluminationSetting.Name.GetValue().Equals("< None >"));

            if (channelSetting != null)
            {
                // PerChannelCameraSetting must be applied as well because silicon does not support moving the filter wheel and setting the camera parameter at the same time
                ChannelSettingsCollection.SelectParameter(channelSetting);
                // With such a channel, its illumination and camera parameters are pushed but not
                // its device settings.
                _ApplySelectedChannelSettings(true, false);
            }
            else
            {
                // Otherwise the channel at index 0 is selected and only its camera parameters are
                // pushed.
                ChannelSettingsCollection.SelectParameter(0);
                _ApplySelectedChannelSettings(false, false);
            }
            // Push the per channel parameter to the camera (this prevents the need for doing camera mode on later)
            // There are some cameras in the silicon imaging line that require to be connected to the device when 
            // setting the camera parameters, therefore, we need to subscribe to it before pushing it to the device.
            foreach (var cameraSetting in CameraSettingsCollection.Where(s => !s.IsPerChannel.GetValue()))
            {
                cameraSetting.CameraParameter.SendParameterToCamera();
            }

            // Handlers are reattached before IsChannelDeviceInitialized is reset on the selected
            // channel.
            SubscribeSelectChannelEvent();
            // We want to update the channel parameter that does not belong to the same channel
            ChannelSettingsCollection.SelectedParameter.IsChannelDeviceInitialized = false;
        }

        internal void Shutdown()
        {
            // Detaches the collection and selection handlers that the constructor attached.
            ChannelSettingsCollection.CollectionChanged -= _HandleChannelSeriesCollectionChanged;
            UnsubscribeSelectChannelEvent();
        }

        internal void SubscribeSelectChannelEvent()
        {
            // Changed and Changing are attached together; UnsubscribeSelectChannelEvent removes
            // the same two handlers.
            ChannelSettingsCollection.SelectedParameterChanged += _HandleSelectedChannelChanged;
            ChannelSettingsCollection.SelectedParameterChanging += _HandleSelectedChannelChanging;
        }

        internal void UnsubscribeSelectChannelEvent()
        {
            ChannelSettingsCollection.SelectedParameterChanging -= _HandleSelectedChannelChanging;
            ChannelSettingsCollection.SelectedParameterChanged -= _HandleSelectedChannelChanged;
        }

        internal void StoreDeviceParameterInformation()
        {
            // Each channel saves its own device parameter information;
            // RecallDeviceParameterInformation restores it.
            foreach (var channel in ChannelSettingsCollection)
            {
                channel.StoreChannelDeviceParameterInformation();
            }
        }

        internal void RecallDeviceParameterInformation()
        {
            foreach (var channel in ChannelSettingsCollection)
            {
                channel.RecallDeviceParameterInformation();
            }
            // After recall, only the selected channel is linked to its device and has its device
            // setting applied again.
            if (ChannelSettingsCollection.SelectedParameter != null)
            {
                ChannelSettingsCollection.SelectedParameter.LinkChannelDeviceParameterToDevice(true);
                ChannelSettingsCollection.SelectedParameter.ApplyDeviceSetting();
            }
        }

        internal void UpdateChannelParametersAvailability()
        {
            // Each channel updates its own AddDevice availability.
            foreach (var channel in ChannelSettingsCollection)
            {
                channel.UpdateAddDeviceParameterAvailability();
            }
        }

        #endregion
    }
}

#pragma warning restore 1591
