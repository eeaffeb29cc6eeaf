/*
 * Adds a persisted lock switch to the wheel device settings; each change of the switch publishes a
 * global capture-option message with the new state. Reconfiguring the device list also releases
 * the lock when the locked device is no longer loaded, and allows locking only while at least one
 * device is listed.
 */
using System;
using System.Diagnostics.CodeAnalysis;
using BelleRo.Utilities;
using BelleRo.Utilities.Parameters;

namespace BelleRo.Acquisition
{
    [SuppressMessage("Microsoft.Naming", "CA1710:IdentifiersShouldHaveCorrectSuffix")]
    public class MouseWheelControlDeviceSettings : AdjustableContinuousDeviceSettings
    {
        const string _IsMouseWheelControlOnID = "IsMouseWheelLocked";
        public ValueParameter<bool> IsMouseWheelLocked { get; private set; }

        public MouseWheelControlDeviceSettings()
        {
            IsMouseWheelLocked = ValueParameter<bool>.Create(
                this, _IsMouseWheelControlOnID,
                UserStrings.IsMouseWheelControlOnDisplayName, UserStrings.IsMouseWheelControlOnDescription, 
                Facets.Persistent | Facets.Modifiable,
                false,
                null,
                _MouseWheelLockStatusChanged);
        }

        /// <summary>
        /// Called by the parameter on each change; the message carries the current lock value.
        /// </summary>
        private void _MouseWheelLockStatusChanged(ValueParameter<bool> obj)
        {
            MouseWheelCaptureOptionParameters message =
               new MouseWheelCaptureOptionParameters(IsMouseWheelLocked.GetValue());

            GlobalEvents.Publish<MouseWheelCaptureOption, MouseWheelCaptureOptionParameters>(message);
        }

        public override void ConfigureMouseControllableDevices()
        {
            // The locked device's name is captured before the base rebuild, because the rebuild
            // may remove that entry.
            String deviceName = String.Empty;
            if (IsMouseWheelLocked.GetValue())
            {
                deviceName = MouseControllableDevices.SelectedParameter.DeviceName.GetValue();
            }
            
            base.ConfigureMouseControllableDevices();

            if (!String.IsNullOrEmpty(deviceName) && !IsDeviceLoaded(deviceName))
            {
                IsMouseWheelLocked.SetValue(false);
            }

            // With an empty list there is nothing to lock onto, so the switch becomes read-only.
            IsMouseWheelLocked.SetIsModifiable(MouseControllableDevices.Count > 0);
        }
    }
}
