/*
 * Keeps a persisted, selectable list of devices that the mouse wheel can drive, and turns wheel
 * movement into moves of the selected one. The list follows the acquisition manager's
 * continuous-category devices and is rebuilt when the device configuration changes or settings are
 * loaded from XML. A pseudo-entry for the focus stabilizer's continuous offset is added or removed
 * as that offset becomes available in the active protocol. Wheel input goes through
 * RouteMouseWheelMovementToDevice, which batches bursts of scroll events on low-priority dispatch
 * and hands the summed lines to MoveDeviceByMouseWheelScrollLines. Shutdown detaches the handlers
 * that construction attached.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Diagnostics.CodeAnalysis;
using System.Linq;
using System.Xml.Linq;
using BelleRo.Globals;
using BelleRo.Utilities;
using BelleRo.Utilities.BaseTypes;
using BelleRo.Utilities.Parameters;
using AppContext = BelleRo.Utilities.BaseTypes.AppContext;

namespace BelleRo.Acquisition
{
    [SuppressMessage("Microsoft.Naming", "CA1710:IdentifiersShouldHaveCorrectSuffix")]
    public class AdjustableContinuousDeviceSettings : ParameterSuite
    {
        private const string _MouseControllableDevicesID = "MouseControllableDevices";
        private const string _MouseWheelControlDeviceSettingsID = "MouseWheelControlDeviceSettings";
        /// <summary>
        /// Upper wait, in milliseconds, for reading a device's current position before its new
        /// position is computed.
        /// </summary>
        private const int _waitForDevicesTimeoutInMilliseconds = 10000;
        private readonly string _continuousOffsetDisplayName = UserStrings.ContinuousFocusStabilizerOffsetDisplayName;
        /// <summary>
        /// Names last fetched from the manager; stays null until the first configuration pass, so
        /// until then IsDeviceLoaded returns false for every name.
        /// </summary>
        private Collection<string> _loadedContinuousDeviceNames;
        /// <summary>
        /// Token from registering the activation handlers, needed by Shutdown to unregister them;
        /// stays zero if the manager was not initialized at construction.
        /// </summary>
        private int _handlerRegistrationId;
        /// <summary>
        /// These three fields are static, so every instance shares the same wheel batching state.
        /// </summary>
        private static int s_deviceMoveCallCounter;
        private static double s_mouseWheelScrollLines;
        private static bool s_selectedDeviceChangedFlag;

        public SelectableCollectionParameter<MouseControlSettingItem> MouseControllableDevices { get; private set; }

        public AdjustableContinuousDeviceSettings()
            : base(_MouseWheelControlDeviceSettingsID)
        {
            _Initialize();
        }

        private void _Initialize()
        {
            MouseControllableDevices = SelectableCollectionParameter<MouseControlSettingItem>
                .Create(this, _MouseControllableDevicesID, String.Empty, String.Empty);
            MouseControllableDevices.IsSelectionPersisted = true;
            MouseControllableDevices.SelectedParameterChanged += _HandleSelectedMouseControllableDeviceChanged;

            // Protocol hooks and the initial device list need an initialized manager; otherwise
            // the list stays empty until DeviceConfigurationChanged fires.
            if (AcquisitionManager.Manager != null && AcquisitionManager.Manager.IsInitialized)
            {
                _handlerRegistrationId = AcquisitionManager.Manager.ProtocolManager.RegisterActivationDelegates(
                    ProtocalActivationHandler, ProtocalDeactivationHandler);

                _ConfigureMouseControllableDevices();
            }

            AcquisitionManager.DeviceConfigurationChanged += _HandleDeviceConfigurationChanged;
        }

        /// <summary>
        /// Follows the active protocol so that only its continuous offset is watched; the
        /// deactivation handler removes the same subscription.
        /// </summary>
        private void ProtocalActivationHandler(IAcquisitionProtocol newProtocol)
        {
            if (newProtocol != null && newProtocol.FocusStabilizerRunner != null)
            {
                newProtocol.FocusStabilizerRunner.FocusStabilizerSetting.ContinuousOffset.PropertyChanged +=
                    _HandleContinuousOffsetChanged;
            }
        }

        private void ProtocalDeactivationHandler(IAcquisitionProtocol oldProtocol)
        {
            if (oldProtocol != null && oldProtocol.FocusStabilizerRunner != null)
            {
                oldProtocol.FocusStabilizerRunner.FocusStabilizerSetting.ContinuousOffset.PropertyChanged -=
                    _HandleContinuousOffsetChanged;
            }
        }

        private void _HandleDeviceConfigurationChanged(Object sender, EventArgs e)
        {
            ConfigureMouseControllableDevices();
        }

        /// <summary>
        /// Runs once per queued scroll event. Each call decrements the pending count, so only the
        /// last queued call of a burst acts, using the running total it was queued with. Example:
        /// three events of 1.0 queue totals 1, 2 and 3; the first two calls drop the count to 2 and
        /// 1, and the third reaches 0 and moves by 3. A selection change since the last event makes
        /// the next call act at once.
        /// </summary>
        private void _DeferredMovingDevice(double scrollLines)
        {
            if (--s_deviceMoveCallCounter == 0 || s_selectedDeviceChangedFlag)
            {
                // Stop this crazy thing from reacting to every single scroll event in the UI
                s_mouseWheelScrollLines = 0.0;
                s_selectedDeviceChangedFlag = false;
                s_deviceMoveCallCounter = 0;
                MoveDeviceByMouseWheelScrollLines(scrollLines);
            }
        }

        private void _HandleSelectedMouseControllableDeviceChanged(Object sender,
            SelectedParameterChangedEventArgs<MouseControlSettingItem> e)
        {
            s_selectedDeviceChangedFlag = true;
        }

        /// <summary>
        /// Entry point for wheel input: adds the lines to the shared total and queues a deferred
        /// move carrying that total, so the move runs after pending higher-priority work.
        /// </summary>
        public void RouteMouseWheelMovementToDevice(double scrollLines)
        {
            s_deviceMoveCallCounter++;
            s_mouseWheelScrollLines += scrollLines;
            // Clearing the flag here means only a selection change made after this event, and
            // before its queued call runs, triggers an early move.
            s_selectedDeviceChangedFlag = false;
            AppContext.BeginInvokeAtLowPriority(new Action<double>(_DeferredMovingDevice), s_mouseWheelScrollLines);
        }

        /// <summary>
        /// Moves the selected device by spin unit times scroll lines; a spin unit of 0.5 and 3
        /// lines gives a displacement of 1.5. Does nothing when no device is selected.
        /// </summary>
        public void MoveDeviceByMouseWheelScrollLines(double scrollLines)
        {
            MouseControlSettingItem selectedItem = MouseControllableDevices.SelectedParameter;
            if (selectedItem == null)
            {
                return;
            }

            string deviceName = selectedItem.DeviceName.GetValue();
            double spinUnit = selectedItem.SpinUnit.GetValue();
            double displacement = spinUnit * scrollLines;

            // The continuous-offset entry is not a hardware device, so it is moved by changing the
            // active protocol's offset parameter instead.
            if (deviceName.Equals(_continuousOffsetDisplayName))
            {
                IFocusStabilizerRunner focusStabilizerRunner =
                    AcquisitionManager.Manager.ProtocolManager.ActiveProtocol.FocusStabilizerRunner;
                ValueParameter<double> continuousOffsetParameter =
                    (focusStabilizerRunner != null) ? focusStabilizerRunner.FocusStabilizerSetting.ContinuousOffset : null;

                if (continuousOffsetParameter == null ||
                    !continuousOffsetParameter.UiIsAvailable ||
                    !continuousOffsetParameter.UiIsModifiable)
                {
                    // Throws rather than ignoring the move when the offset parameter is missing,
                    // hidden or read-only.
                    throw new AcquisitionFailureException("Continuous focus adjustment is not available or modifiable");
                }

                continuousOffsetParameter.SetValue(continuousOffsetParameter.GetValue() + displacement);
            }
            else
            {
                AcquisitionClientParameter positionDeviceParameter = AcquisitionManager.Manager
                    .TryGetDeviceParameter(deviceName, "position");

                // A position that is not modifiable is left unchanged without an error.
                if (positionDeviceParameter.UiIsModifiable)
                {
                    double oldPositionValue =
                        (double)positionDeviceParameter.SynchronousGetValue(_waitForDevicesTimeoutInMilliseconds);

                    double newPositionValue = oldPositionValue + displacement;
                    positionDeviceParameter.Value = newPositionValue;
                }
            }
        }

        /// <summary>
        /// Only availability changes matter here, since they decide whether the offset entry
        /// belongs in the list.
        /// </summary>
        private void _HandleContinuousOffsetChanged(object sender, PropertyChangedEventArgs e)
        {
            if (e.PropertyName == "UiIsAvailable")
            {
                _ConfigureFocusAdjustmentDisplay(sender);
            }
        }

        /// <summary>
        /// Adds the offset entry when the given parameter is available and removes it when it is
        /// not, keeping at most one such entry. Senders that are not a ValueParameter are ignored.
        /// </summary>
        private void _ConfigureFocusAdjustmentDisplay(object sender)
        {
            ValueParameter theSender = sender as ValueParameter;

            if (theSender != null)
            {
                // A deferred query, so each Contains call reads the collection as it is at that
                // moment.
                var mouseControlDeviceName = MouseControllableDevices.Select(
                    device => device.DeviceName.GetValue());

                if (theSender.UiIsAvailable)
                {
                    if (!mouseControlDeviceName.Contains(_continuousOffsetDisplayName))
                    {
                        MouseControllableDevices.Add(new MouseControlSettingItem(
                            _continuousOffsetDisplayName));
                    }
                }
                else
                {
                    if (mouseControlDeviceName.Contains(_continuousOffsetDisplayName))
                    {
                        foreach (MouseControlSettingItem offsetSettingItem in MouseControllableDevices.Where(
                            device => device.DeviceName.GetValue() == _continuousOffsetDisplayName))
                        {
                            MouseControllableDevices.Remove(offsetSettingItem);
                            break; // There will be only one instance having this item
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Overridable so derived settings can wrap the rebuild; construction calls the private
        /// version directly.
        /// </summary>
        public virtual void ConfigureMouseControllableDevices()
        {
            _ConfigureMouseControllableDevices();
        }

        /// <summary>
        /// Rebuilds the list against the manager's continuous devices: entries for devices no
        /// longer loaded are removed, except the offset entry, and loaded devices without an entry
        /// are appended. Entries that remain keep their own settings, such as spin unit.
        /// </summary>
        private void _ConfigureMouseControllableDevices()
        {
            if (AcquisitionManager.Manager == null)
            {
                return;
            }

            _loadedContinuousDeviceNames = AcquisitionManager.Manager
                .GetDeviceNamesByCategory(DeviceCategory.Continuous);

            // Copied to a list so the removals below do not change the collection while the query
            // is walking it.
            List<MouseControlSettingItem> oldItems =
                MouseControllableDevices.Where(device =>
                    !device.DeviceName.GetValue().Equals(_continuousOffsetDisplayName) &&
                    !IsDeviceLoaded(device.DeviceName.GetValue())).ToList();

            foreach (MouseControlSettingItem item in oldItems)
            {
                MouseControllableDevices.Remove(item);
            }

            var mouseControlDeviceName = MouseControllableDevices.Select(
                device => device.DeviceName.GetValue());

            // Because the name query is deferred, a name added in this loop is seen by later
            // checks, so a loaded name gets only one entry.
            foreach (string name in _loadedContinuousDeviceNames.Where(name =>
                !mouseControlDeviceName.Contains(name)))
            {
                MouseControllableDevices.Add(new MouseControlSettingItem(name));
            }
        }

        /// <summary>
        /// False for null or empty names and whenever no device names have been fetched yet.
        /// </summary>
        protected bool IsDeviceLoaded(string deviceName)
        {
            if (String.IsNullOrEmpty(deviceName))
            {
                return false;
            }

            return _loadedContinuousDeviceNames != null && _loadedContinuousDeviceNames.Contains(deviceName);
        }

        /// <summary>
        /// Detaches what construction attached; the protocol manager must still exist when this
        /// runs.
        /// </summary>
        public void Shutdown()
        {
            AcquisitionManager.DeviceConfigurationChanged -= _HandleDeviceConfigurationChanged;
            MouseControllableDevices.SelectedParameterChanged -= _HandleSelectedMouseControllableDeviceChanged;
            AcquisitionManager.Manager.ProtocolManager.UnregisterActivationDelegates(_handlerRegistrationId);
        }

        public override void FromXml(XElement xmlElement)
        {
            // Detached while loading so that restoring the persisted selection does not set the
            // selection-changed flag.
            MouseControllableDevices.SelectedParameterChanged -= _HandleSelectedMouseControllableDeviceChanged;

            base.FromXml(xmlElement);
            // Reconciles the loaded list with the devices actually present, then restores the
            // offset entry if the active protocol's offset is available.
            ConfigureMouseControllableDevices();

            IAcquisitionProtocol activeProtocol = AcquisitionManager.Manager.ProtocolManager.ActiveProtocol;
            IFocusStabilizerRunner fsRunner = (activeProtocol != null) ? activeProtocol.FocusStabilizerRunner : null;
            if (fsRunner != null)
            {
                _ConfigureFocusAdjustmentDisplay(fsRunner.FocusStabilizerSetting.ContinuousOffset);
            }

            MouseControllableDevices.SelectedParameterChanged += _HandleSelectedMouseControllableDeviceChanged;
        }
    }
}
