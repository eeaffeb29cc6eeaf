/*
 * ProtocolCameraSetting pairs one camera parameter with an IsPerChannel flag. While the flag is
 * on, the camera value is locked, its property-change subscription is off, and
 * CameraSettingPerChannelChanged tells listeners. ProtocolNextStepMoveQueue holds move items for
 * the next acquisition step, with at most one item of each ItemType, and sends them to hardware in
 * an order the code sets: stage first, then Z along with any triggered actions, then other
 * peripherals, then camera settings. The item classes below wrap illumination, camera parameter
 * lists, device settings, and Z and stage positions. Each class does its hardware work in
 * PushToHardwareQueue, which the queue calls.
 */
using System;
using System.Collections.ObjectModel;
using System.Diagnostics.CodeAnalysis;
using System.Globalization;
using System.Linq;
using System.Xml.Linq;
using BelleRo.Globals;
using BelleRo.Utilities.Parameters;

namespace BelleRo.Acquisition
{
    /// <summary>
    /// Camera settings for acquisition protocol. 
    /// </summary>
    [SuppressMessage("Microsoft.Naming", "CA1710:IdentifiersShouldHaveCorrectSuffix")]
    public class ProtocolCameraSetting : ParameterSuite
    {
        /// <summary>
        /// Whether to include this camera parameter in per channel setting.
        /// </summary>
        public ValueParameter<bool> IsPerChannel { get; private set; }

        /// <summary>
        /// The camera parameter for the ParameterSuite.
        /// </summary>
        public ProtocolCameraParameter CameraParameter { get; private set; }


        #region Constructors

        /// <summary>
        /// IsPerChannel is always created. The camera parameter is created only when both names are
        /// non-empty. The parameterless constructor passes a null camera name, so CameraParameter
        /// stays null until FromXml creates it.
        /// </summary>
        internal ProtocolCameraSetting(string cameraName, string parameterName)
            : base(parameterName)
        {
            // The flag defaults to false, so the camera value starts out modifiable.
            IsPerChannel = ValueParameter<bool>.Create(this, "IsPerChannel", "Per Channel", "Allows each channel to set its own value for the parameter",
                                                Facets.Value | Facets.Visible, false);

            // If either name is null or empty, CameraParameter is left null and
            // _InitializeParameter is skipped, because that method dereferences CameraParameter.
            if (string.IsNullOrEmpty(cameraName) == false && string.IsNullOrEmpty(parameterName) == false)
            {
                // parameterName is used both as the parameter's ID and as its camera-side
                // parameter name.
                CameraParameter = ProtocolCameraParameter.Create(parameterName, cameraName, parameterName);
                AddParameter(CameraParameter);
                // This must run after CameraParameter is assigned and added. It locks the value to
                // match IsPerChannel and wires the dependency that keeps it in sync later.
                _InitializeParameter();
            }
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="ProtocolCameraSetting"/> class. 
        /// </summary>
        /// <remarks>Used by the TypeProxy to create instances.</remarks>
        /// <seealso cref="TypeProxy"/>
        public ProtocolCameraSetting() : this(null, Guid.NewGuid().ToString())
        {
        }
        #endregion

        #region Methods

        /// <summary>
        /// Sets the initial modifiable state from the flag and registers _HandlePerChannelChanged,
        /// so later changes to IsPerChannel reach this suite. When the camera parameter has no
        /// Value, nothing is wired.
        /// </summary>
        private void _InitializeParameter()
        {
            if (CameraParameter.Value != null)
            {
                CameraParameter.Value.SetIsModifiable(IsPerChannel.GetValue() == false);
                CameraParameter.Value.AddDependencyOn(IsPerChannel, _HandlePerChannelChanged);
            }
        }

        /// <summary>
        /// In both branches SetIsModifiable runs while the property-changed subscription is off.
        /// The subscription is dropped before the value is locked and restored only after it is
        /// unlocked.
        /// </summary>
        private void _UpdateCameraParameterModifiableState()
        {
            if (IsPerChannel.GetValue())
            {
                CameraParameter.SubscribeToParameterPropertyChanged(false);
                CameraParameter.Value.SetIsModifiable(false);
            }
            else
            {
                CameraParameter.Value.SetIsModifiable(true);
                CameraParameter.SubscribeToParameterPropertyChanged(true);
            }
        }

        /// <summary>
        /// The handler acts only when the facet is exactly Value. Visibility or modifiability
        /// notifications from IsPerChannel are ignored.
        /// </summary>
        private void _HandlePerChannelChanged(Facets facets)
        {
            if (facets == Facets.Value)
            {
                _UpdateCameraParameterModifiableState();
                // The delegate is copied to a local before the null check. A listener that
                // unsubscribes between the check and the call then cannot cause a null invocation.
                EventHandler<CameraSettingPerChannelChangedEventArgs> handler = CameraSettingPerChannelChanged;
                if (handler != null)
                {
                    // The event arguments carry the new flag value, the camera parameter it
                    // governs and this suite's ID, so a listener can tell which setting changed.
                    handler(this, new CameraSettingPerChannelChangedEventArgs(IsPerChannel.GetValue(), CameraParameter, ID));
                }
            }
        }

        /// <summary>
        /// Parses out the specific values from an Xml element. Then recreates internal parameter objects from the parsed information.
        /// </summary>
        /// <param name="xmlElement">Xml element to descend.</param>
        public override void FromXml(XElement xmlElement)
        {
            // Records whether this call created CameraParameter. Wiring is done here only in that
            // case, since a suite built with a camera name was already wired in its constructor.
            bool wasAutoCreated = false;

            XAttribute name = xmlElement.Attribute("id");
            // The XML gives only the id, so the camera name is empty and the id serves as both the
            // parameter ID and its name.
            if (name != null && CameraParameter == null)
            {
                CameraParameter = ProtocolCameraParameter.Create((string)name, string.Empty, (string)name);
                AddParameter(CameraParameter);

                wasAutoCreated = true;
            }

            // The base load runs after AddParameter, so the newly created parameter is part of the
            // suite when the stored values are read.
            base.FromXml(xmlElement);

            // This repeats _InitializeParameter after the load, so the modifiable state follows
            // IsPerChannel as it stands after base.FromXml.
            if (wasAutoCreated && CameraParameter.Value != null)
            {
                CameraParameter.Value.SetIsModifiable(IsPerChannel.GetValue() == false);
                CameraParameter.Value.AddDependencyOn(IsPerChannel, _HandlePerChannelChanged);
            }
        }


        /// <summary>
        /// Raised only from _HandlePerChannelChanged, and only when IsPerChannel's Value facet
        /// changes.
        /// </summary>
        internal event EventHandler<CameraSettingPerChannelChangedEventArgs> CameraSettingPerChannelChanged;


        /// <summary>
        /// Detaches the camera value from its subscription and from all of its dependencies,
        /// including the one on IsPerChannel, then drops the reference. After this call
        /// CameraParameter is null.
        /// </summary>
        internal void Close()
        {
            if (CameraParameter.Value != null)
            {
                CameraParameter.SubscribeToParameterPropertyChanged(false);
                CameraParameter.Value.ClearAllDependencies();
            }

            CameraParameter = null;
        }


        #endregion

        /// <summary>
        /// Override ToString.
        /// </summary>
        /// <returns>
        /// A human-readable string for this class.
        /// </returns>
        public override string ToString()
        {
            // string.Format prints a null argument as an empty string, so a suite whose
            // CameraParameter is null still formats.
            return string.Format(CultureInfo.CurrentCulture, "{0}, {1}", IsPerChannel, CameraParameter);
        }

    }


    #region ProtocolNextStepMoveQueue internal class

    /// <summary>
    /// Collects move items for the next step and dispatches them in a fixed order. The queue is
    /// reused across steps, because every push path removes what it sends.
    /// </summary>
    internal class ProtocolNextStepMoveQueue : IProtocolQueue
    {
        /// <summary>
        /// The constant facility name is a compile-time value, so it is available to this static
        /// initializer even though it is declared after it.
        /// </summary>
        internal static ErrorHandling.NotificationHelper s_notificationHelper = new BelleRo.ErrorHandling.NotificationHelper(_resourceFacilityName);
        const string _resourceFacilityName = "ProtocolNextStepMoveQueue";

        /// <summary>
        /// These flags are set by Push and consulted by _PushPeripheralItemsToHardwareQueue to
        /// decide whether a queued Z item is sent. Every path that sends or clears items resets
        /// them to false.
        /// </summary>
        bool _containsStageItem;
        bool _containsZPositionItem;
        /// <summary>
        /// The two Z components that CalculateZPosition adds to CenterZ. Clear does not reset them.
        /// </summary>
        double _zOffset;
        double _zRelative;
        /// <summary>
        /// Items are sent in insertion order within each push method.
        /// </summary>
        readonly System.Collections.ObjectModel.Collection<IAcquisitionNextStepMoveItem> _queueItems = new System.Collections.ObjectModel.Collection<IAcquisitionNextStepMoveItem>();

        public ProtocolNextStepMoveQueue()
        {
            // PlaneLocation starts at the origin. Its setter is private, and this class assigns it
            // only here.
            PlaneLocation = new Utilities.BaseTypes.PlaneLocation(0, 0, 0, 0);
        }

        [System.Diagnostics.CodeAnalysis.SuppressMessage("Microsoft.Performance", "CA1811:AvoidUncalledPrivateCode")]
        public bool IsEmpty
        {
            get { return _queueItems.Count == 0; }
        }

        [System.Diagnostics.CodeAnalysis.SuppressMessage("Microsoft.Performance", "CA1811:AvoidUncalledPrivateCode")]
        public int ItemCount
        {
            get { return _queueItems.Count; }
        }

        public Utilities.BaseTypes.PlaneLocation PlaneLocation
        {
            get;
            private set;
        }


        /// <summary>
        /// Push removes the earliest item of the same type and then appends the new one. This keeps
        /// at most one item per type and moves a replaced type to the end of the order. The break
        /// right after Remove is required, because continuing to enumerate a modified Collection
        /// throws InvalidOperationException.
        /// </summary>
        public void Push(IAcquisitionNextStepMoveItem item)
        {
            foreach(IAcquisitionNextStepMoveItem moveItem in _queueItems.Where(moveItem => moveItem.ItemType == item.ItemType))
            {
                _queueItems.Remove(moveItem);
                break;
            }
            _queueItems.Add(item);
            // Only Push sets these flags, so they record that a stage or Z item arrived since the
            // last dispatch.
            if (item.ItemType == ProtocolQueueItemType.ZPositionSetting)
            {
                _containsZPositionItem = true;
            }
            if (item.ItemType == ProtocolQueueItemType.StagePositionSetting)
            {
                _containsStageItem = true;
            }
        }

        /// <summary>
        /// Drops every item and both flags. The Z offset, Z relative, CenterZ and TravelOffset
        /// values are kept.
        /// </summary>
        public void Clear()
        {
            _queueItems.Clear();
            _containsStageItem = false;
            _containsZPositionItem = false;
        }

        /// <summary>
        /// Peripherals are sent first, then camera settings, and Clear removes anything still left.
        /// For example, with a stage item and a Z item both queued, both flags are true, so the
        /// stage item is sent by the default branch and the Z item is dropped without being sent.
        /// </summary>
        public void PushAllToHardwareQueue()
        {
            _PushPeripheralItemsToHardwareQueue();
            PushCameraSettingsToHardwareQueue();
            Clear();
        }

        /// <summary>
        /// Returns the first item of the given type, or null. Push allows at most one of each.
        /// </summary>
        IAcquisitionNextStepMoveItem _GetQueueItem(ProtocolQueueItemType itemType)
        {
            return _queueItems.FirstOrDefault(item => item.ItemType == itemType);
        }

        /// <summary>
        /// Both arguments are checked for null before anything is sent. The stage and Z items are
        /// looked up once at the start, so the later branches act on those references even after
        /// the items are removed from the queue.
        /// </summary>
        public void PushPeripheralItemsToHardwareQueue(ProtocolActionsSetting settings, AcquisitionRunningState acquisitionRunningState)
        {
            if (settings == null)
            {
                throw new ArgumentNullException("settings");
            }
            if (acquisitionRunningState == null)
            {
                throw new ArgumentNullException("acquisitionRunningState");
            }

            IAcquisitionNextStepMoveItem stageMoveItem = _GetQueueItem(ProtocolQueueItemType.StagePositionSetting);
            IAcquisitionNextStepMoveItem zPositionMoveItem = _GetQueueItem(ProtocolQueueItemType.ZPositionSetting);

            if (stageMoveItem != null)
            {
                stageMoveItem.PushToHardwareQueue();
                // Stage-position actions run only at the start of a stage position and only if
                // some action is triggered at this plane. WaitForQueueIdle comes first, so the
                // queued stage move has finished before the actions run.
                if (acquisitionRunningState.IsAtStartOfStagePosition && settings.AreAnyActionsTriggeredAt(PlaneLocation, AcquisitionActionTriggerStep.StagePosition))
                {
                    Hardware.DeviceQueueManager.WaitForQueueIdle();
                    settings.PerformActions(PlaneLocation, AcquisitionActionTriggerStep.StagePosition);
                }
                // The stage and Z items are both taken out of the queue here, and both flags are
                // cleared.
                _queueItems.Remove(stageMoveItem);
                if (zPositionMoveItem != null)
                {
                    _queueItems.Remove(zPositionMoveItem);
                }
                _containsStageItem = false;
                _containsZPositionItem = false;
            }

            // This test uses the local found at the start, not the queue, so it runs whenever a Z
            // item was queued, including after the stage branch removed it.
            if (zPositionMoveItem != null)
            {
                zPositionMoveItem.PushToHardwareQueue();
               
                // Z-stack actions need the start of a Z series, a non-negative ZStep and at least
                // one triggered action. Like the stage case, it waits for an idle queue before
                // acting.
                if (acquisitionRunningState.IsAtStartOfZ && (PlaneLocation.ZStep >= 0) &&settings.AreAnyActionsTriggeredAt(PlaneLocation, AcquisitionActionTriggerStep.ZStack))
                {
                    Hardware.DeviceQueueManager.WaitForQueueIdle();
                    settings.PerformActions(PlaneLocation, AcquisitionActionTriggerStep.ZStack);
                }
                _queueItems.Remove(zPositionMoveItem);
                _containsZPositionItem = false;
            }
            // Sends the remaining peripheral items, such as illumination and per-channel device
            // settings. Camera items stay queued for PushCameraSettingsToHardwareQueue.
            _PushPeripheralItemsToHardwareQueue();
        }

        /// <summary>
        /// Removal is collected and done after the loop, because removing from _queueItems while
        /// enumerating it would throw InvalidOperationException.
        /// </summary>
        void _PushPeripheralItemsToHardwareQueue()
        {
            Collection<IAcquisitionNextStepMoveItem> removedItems = new Collection<IAcquisitionNextStepMoveItem>();
            foreach(IAcquisitionNextStepMoveItem moveItem in _queueItems)
            {
                bool pushItem = false;
                switch(moveItem.ItemType)
                {
                    case ProtocolQueueItemType.ZPositionSetting:
                        // A Z item is sent unless both a stage item and a Z item were pushed since
                        // the last reset. It is removed from the queue either way.
                        if (_containsStageItem == false || _containsZPositionItem==false)
                        {
                            pushItem = true;
                        }
                        removedItems.Add(moveItem);
                        break;
                    // Camera items are neither sent nor removed here, so they survive for
                    // PushCameraSettingsToHardwareQueue.
                    case ProtocolQueueItemType.NonPerChannelCameraSettings:
                        break;
                    case ProtocolQueueItemType.PerChannelCameraSettings:
                        break;
                    // Every other type, including stage, illumination and per-channel device
                    // items, is sent and removed.
                    default:
                        pushItem = true;
                        removedItems.Add(moveItem);
                        break;
                }

                if(pushItem)
                {
                    moveItem.PushToHardwareQueue();
                }
            }
            foreach(IAcquisitionNextStepMoveItem item in removedItems)
            {
                _queueItems.Remove(item);
            }
            // The flags are reset even if no stage or Z item was present.
            _containsStageItem = false;
            _containsZPositionItem = false;
        }

        /// <summary>
        /// Sends both camera item types in queue order and removes them. Other items and the flags
        /// are left unchanged.
        /// </summary>
        public void PushCameraSettingsToHardwareQueue()
        {
            System.Collections.ObjectModel.Collection<IAcquisitionNextStepMoveItem> removedItems = new System.Collections.ObjectModel.Collection<IAcquisitionNextStepMoveItem>();
            foreach(IAcquisitionNextStepMoveItem moveItem in _queueItems)
            {
                switch(moveItem.ItemType)
                {
                    case ProtocolQueueItemType.NonPerChannelCameraSettings:
                        moveItem.PushToHardwareQueue();
                        removedItems.Add(moveItem);
                        break;
                    case ProtocolQueueItemType.PerChannelCameraSettings:
                        moveItem.PushToHardwareQueue();
                        removedItems.Add(moveItem);
                        break;
                }
            }

            foreach(IAcquisitionNextStepMoveItem item in removedItems)
            {
                _queueItems.Remove(item);
            }
        }

        public double CenterZ
        {
            get;
            set;
        }

        public double TravelOffset
        {
            get;
            set;
        }

        /// <summary>
        /// The Z target is the sum of the three parts. For example, CenterZ 100, offset 5 and
        /// relative -2 give 103.
        /// </summary>
        public double CalculateZPosition()
        {
            return CenterZ + _zOffset + _zRelative;
        }

        public void SetZOffset(double zOffset)
        {
            _zOffset = zOffset;
        }

        public void SetZRelative(double zRelative)
        {
            _zRelative = zRelative;
        }

        /// <summary>
        /// Method to check if PositionSetting item is modifiable
        /// </summary>
        public static bool IsPositionSettingItemModifiable(PositionSettingItem item)
        {
            // Looks up the device's "position" parameter through the manager. Its UiIsModifiable
            // value decides whether the Z and stage items move that device or only warn.
            var z1Par = AcquisitionManager.Manager.TryGetDeviceParameter(item.DeviceName.GetValue(), "position");
            return z1Par.UiIsModifiable;
        }
    }
    #endregion ProtocolNextStepMoveQueue internal class


    #region IAcquisitionNextStepMoveItem interface

    /// <summary>
    /// Checks when it is built that the illumination setting belongs to the manager's collection.
    /// Pushing it selects that setting in the collection.
    /// </summary>
    [System.Diagnostics.CodeAnalysis.SuppressMessage("StyleCop.CSharp.MaintainabilityRules", "SA1402:FileMayOnlyContainASingleClass", Justification = "Reviewed. Suppression is OK here.")]
    internal class IlluminationItem : IAcquisitionNextStepMoveItem
    {
        readonly IlluminationSetting _illuminationSetting;

        public IlluminationItem(IlluminationSetting illuminationSetting)
        {
            AcquisitionManager mgr = AcquisitionManager.Manager;

            // Construction fails with AcquisitionFailureException if the manager has no
            // illumination collection.
            if (mgr.IlluminationSettingCollection == null)
            {
                throw new AcquisitionFailureException("IlluminationSettingCollection is null");
            }

            // It also fails if the setting is not in the collection.
            if (mgr.IlluminationSettingCollection.Contains(illuminationSetting) == false)
            {
                throw new AcquisitionFailureException("Illumination setting is invalid");
            }
           
            _illuminationSetting = illuminationSetting;
        }


        public ProtocolQueueItemType ItemType
        {
            get { return ProtocolQueueItemType.IlluminationSetting; }
        }

        static readonly StatusOutput.IStatusLog s_log = StatusOutput.StatusOutputManager.GetLoggerByType(typeof(IlluminationItem));

        public void PushToHardwareQueue()
        {
            // The collection is read from the manager again at push time, so it is checked for
            // null again.
            if (AcquisitionManager.Manager.IlluminationSettingCollection == null)
            {
                throw new AcquisitionFailureException("IlluminationSettingCollection is null");
            }

            s_log.DebugFormat("Protocol: Push Illumination Setting to hardware queue - {0}", _illuminationSetting.Name.Value);
            // Pushing selects the setting in the collection. This method makes no direct hardware
            // call.
            AcquisitionManager.Manager.IlluminationSettingCollection.SelectParameter(_illuminationSetting);
        }

    }

    /// <summary>
    /// Stores the list reference it is given, so changes the caller makes to that list before the
    /// push are sent too.
    /// </summary>
    internal class NonPerChannelCameraSettingItem : IAcquisitionNextStepMoveItem
    {
        readonly System.Collections.Generic.List<ProtocolCameraParameter> _listOfCameraParameter;

        public NonPerChannelCameraSettingItem(System.Collections.Generic.List<ProtocolCameraParameter> list)
        {
            _listOfCameraParameter = list;
        }

        public ProtocolQueueItemType ItemType
        {
            get { return ProtocolQueueItemType.NonPerChannelCameraSettings; }
        }

        static readonly StatusOutput.IStatusLog s_log = StatusOutput.StatusOutputManager.GetLoggerByType(typeof(NonPerChannelCameraSettingItem));
        public void PushToHardwareQueue()
        {
            s_log.Debug("Protocol: Push non-channel camera settings");
            // Each parameter is sent to its camera in list order.
            foreach(ProtocolCameraParameter item in _listOfCameraParameter)
            {
                item.SendParameterToCamera();
            }
        }
    }

    /// <summary>
    /// Same as the non-per-channel item, but it also logs the exposure value. It is sent in the
    /// same camera pass.
    /// </summary>
    internal class PerChannelCameraSettingItem : IAcquisitionNextStepMoveItem
    {
        readonly System.Collections.Generic.List<ProtocolCameraParameter> _listOfCameraParameter;

        public PerChannelCameraSettingItem(System.Collections.Generic.List<ProtocolCameraParameter> list)
        {
            _listOfCameraParameter = list;
        }

        public ProtocolQueueItemType ItemType
        {
            get { return ProtocolQueueItemType.PerChannelCameraSettings; }
        }

        static readonly StatusOutput.IStatusLog s_log = StatusOutput.StatusOutputManager.GetLoggerByType(typeof(PerChannelCameraSettingItem));
        public void PushToHardwareQueue()
        {
            s_log.Debug("Protocol: Push per-channel camera settings to hardware queue");
            foreach(ProtocolCameraParameter item in _listOfCameraParameter)
            {
                // The exposure is recognised by a case-sensitive match on the ID "Exposure". It is
                // only logged, and every parameter is sent either way.
                if (item.ID == "Exposure")
                {
                    s_log.DebugFormat("Protocol: Per channel exposure = {0}", item.Value.GetValueAsObject());
                }
                item.SendParameterToCamera(); 
            }
        }
    }

    /// <summary>
    /// Its ItemType matches no named case in _PushPeripheralItemsToHardwareQueue, so it falls to
    /// the default branch and is sent with the peripherals.
    /// </summary>
    internal class PerChannelDeviceSettingItem : IAcquisitionNextStepMoveItem
    {
        readonly System.Collections.Generic.List<PositionSettingItem> _listOfDeviceParameter;

        public PerChannelDeviceSettingItem(System.Collections.Generic.List<PositionSettingItem> list)
        {
            _listOfDeviceParameter = list;
        }

        public ProtocolQueueItemType ItemType
        {
            get { return ProtocolQueueItemType.PerChanelDeviceSettings; }
        }

        static readonly StatusOutput.IStatusLog s_log = StatusOutput.StatusOutputManager.GetLoggerByType(typeof(PerChannelDeviceSettingItem));
        public void PushToHardwareQueue()
        {
            s_log.Debug("Protocol: Push per-channel device settings to hardware queue");
            foreach(var item in _listOfDeviceParameter)
            {
                // AddToQueue is virtual. For an IlluminationSettingItem with shutter usage, the
                // override queues an open or close position instead.
                item.AddToQueue();
            }
        }
    }

    /// <summary>
    /// Computes the Z target only at push time by calling the supplied function. Offsets set after
    /// the item is built are therefore used.
    /// </summary>
    internal class ZPositionSettingItem : IAcquisitionNextStepMoveItem
    {

        readonly Func<double> _getZFunction;
        readonly PositionSettingItem _zPositionParameter;

        public ZPositionSettingItem(Func<double> getZFunc, PositionSettingItem setting)
        {
            if(getZFunc == null)
            {
                throw new AcquisitionFailureException("Function to get Z position is null");
            }

            _getZFunction = getZFunc;
            _zPositionParameter = setting;
        }

        public ProtocolQueueItemType ItemType
        {
            get { return ProtocolQueueItemType.ZPositionSetting; }
        }

        static readonly StatusOutput.IStatusLog s_log = StatusOutput.StatusOutputManager.GetLoggerByType(typeof(ZPositionSettingItem));

        public void PushToHardwareQueue()
        {
            // If the device's position cannot be changed from the UI, warning 1004 is raised with
            // the device name, and neither the value nor the queue is touched.
            if (ProtocolNextStepMoveQueue.IsPositionSettingItemModifiable(_zPositionParameter) == false)
            {
                ProtocolNextStepMoveQueue.s_notificationHelper.Warning(1004 ,_zPositionParameter.DeviceName.GetValue());
                return;
            }
            // The value is written immediately before AddToQueue, so the queued move uses the
            // freshly computed Z.
            _zPositionParameter.Value.Value = _getZFunction();

            s_log.DebugFormat("Protocol: Push z position to hardware queue - {0}", _zPositionParameter.Value.Value);
            _zPositionParameter.AddToQueue();
        }
    }

    /// <summary>
    /// Builds one position item per connected axis when it is constructed. Axes that are not
    /// connected stay null and are skipped on push.
    /// </summary>
    internal class StagePositionSettingItem : IAcquisitionNextStepMoveItem
    {
        readonly Func<double> _getZFunction;
        readonly PositionSettingItem _travelOffsetParameter;
        readonly PositionSettingItem _xPositionParameter;
        readonly PositionSettingItem _yPositionParameter;
        readonly PositionSettingItem _z2PositionParameter;
        readonly PositionSettingItem _zPositionParameter;

        public StagePositionSettingItem(double xPosition, double yPosition, Func<double> getZFunc, double z1Position, double z2Position, double travelOffset)
        {
            if(getZFunc == null)
            {
                throw new AcquisitionFailureException("Function to get Z position is null");
            }

            if(AcquisitionManager.Manager.ActiveXPosition.IsConnected)
            {
                _xPositionParameter = PositionSettingItem.Create(AcquisitionManager.Manager.ActiveXPosition.DeviceName);
                _xPositionParameter.Value.Value = xPosition;
            }

            if(AcquisitionManager.Manager.ActiveYPosition.IsConnected)
            {
                _yPositionParameter = PositionSettingItem.Create(AcquisitionManager.Manager.ActiveYPosition.DeviceName);
                _yPositionParameter.Value.Value = yPosition;
            }

            if(AcquisitionManager.Manager.ActiveZPosition.IsConnected)
            {
                _zPositionParameter = PositionSettingItem.Create(AcquisitionManager.Manager.ActiveZPosition.DeviceName);
                _zPositionParameter.Value.Value = z1Position;
            }

            if(AcquisitionManager.Manager.ActiveZ2Position.IsConnected)
            {
                _z2PositionParameter = PositionSettingItem.Create(AcquisitionManager.Manager.ActiveZ2Position.DeviceName);
                _z2PositionParameter.Value.Value = z2Position;
            }

            // A travel-offset move is made only if the offset motor is connected and the offset is
            // nonzero. The base is z1 unless the offset motor is the Z2 device. For example, z1
            // 50, z2 20, offset 3 on Z2 gives 23.
            if(AcquisitionManager.Manager.TravelOffsetZMotor.IsConnected && !travelOffset.Equals(0))
            {
                double z = z1Position;
                if(AcquisitionManager.Manager.TravelOffsetZMotor.DeviceName == AcquisitionManager.Manager.ActiveZ2Position.DeviceName)
                {
                    z = z2Position;
                }

                _travelOffsetParameter = PositionSettingItem.Create(AcquisitionManager.Manager.TravelOffsetZMotor.DeviceName);
                _travelOffsetParameter.Value.Value = z + travelOffset;
            }

            _getZFunction = getZFunc;
        }

        public ProtocolQueueItemType ItemType
        {
            get { return ProtocolQueueItemType.StagePositionSetting; }
        }


        static readonly StatusOutput.IStatusLog s_log = StatusOutput.StatusOutputManager.GetLoggerByType(typeof(StagePositionSettingItem));
        public void PushToHardwareQueue()
        {

            // The offset move is queued and followed by a queued wait for all peripheral
            // operations, so it finishes before X and Y are queued.
            if (_travelOffsetParameter != null)
            {
                s_log.DebugFormat("Protocol: Push travel offset to hardware queue -offset={0}", _travelOffsetParameter.Value.Value);
                _travelOffsetParameter.AddToQueue();
                Hardware.DeviceQueueManager.PushWaitForAllPeripheralOperations();
            }

            if (_xPositionParameter != null)
            {
                s_log.DebugFormat("Protocol: Push stage position X to hardware queue -x={0}", _xPositionParameter.Value.Value);
                _xPositionParameter.AddToQueue();
            }

            if (_yPositionParameter!=null)
            {
                s_log.DebugFormat("Protocol: Push stage position Y to hardware queue -y={0}", _yPositionParameter.Value.Value);
                _yPositionParameter.AddToQueue();
            }

             // When the offset motor is modifiable, a second wait is queued, so X and Y finish
             // before Z and Z2 are queued. When it is not modifiable, warning 1004 is raised
             // instead.
             if (_travelOffsetParameter!= null )
            {
                if (ProtocolNextStepMoveQueue.IsPositionSettingItemModifiable(_travelOffsetParameter))
                {
                    Hardware.DeviceQueueManager.PushWaitForAllPeripheralOperations();
                    
                }
               
                else
                {
                    ProtocolNextStepMoveQueue.s_notificationHelper.Warning(1004 ,_travelOffsetParameter.DeviceName.GetValue());
                }

            }

            if (_zPositionParameter!= null )
            {
                if (ProtocolNextStepMoveQueue.IsPositionSettingItemModifiable(_zPositionParameter))
                {
                    // Z1 is recomputed from the function only when the Z series uses the Z1 motor.
                    // Otherwise the z1Position given to the constructor is used.
                    if (AcquisitionManager.Manager.IsZSeriesZ1MotorUsed())
                    {
                        _zPositionParameter.Value.Value = _getZFunction();
                    }
                    s_log.DebugFormat("Protocol: Push stage position Z to hardware queue -z={0}", _zPositionParameter.Value.Value);
                    _zPositionParameter.AddToQueue();
                
                }
               
                else
                {

                    ProtocolNextStepMoveQueue.s_notificationHelper.Warning(1004 , _zPositionParameter.DeviceName.GetValue());
                }

            }

            if (_z2PositionParameter!=null)
            {
                if (ProtocolNextStepMoveQueue.IsPositionSettingItemModifiable(_z2PositionParameter))
                {
                    // In the same way, Z2 takes the computed Z only when the Z series uses the Z2
                    // motor. A non-modifiable Z2 only raises warning 1004.
                    if (AcquisitionManager.Manager.IsZSeriesZ2MotorUsed())
                    {                  
                        _z2PositionParameter.Value.Value = _getZFunction();
                    }
                    s_log.DebugFormat("Protocol: Push stage position Z2 to hardware queue -z2={0}", _z2PositionParameter.Value.Value);
                    _z2PositionParameter.AddToQueue();
                }
                else
                {
                    ProtocolNextStepMoveQueue.s_notificationHelper.Warning(1004, _z2PositionParameter.DeviceName.GetValue());
                }
            
            }
        }
    }
    #endregion IAcquisitionNextStepMoveItem interface
}
