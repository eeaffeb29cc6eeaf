/*
 * Holds one mouse-wheel setting per device: a persisted device name and a user-editable spin unit,
 * the distance moved per scroll line. The suite is keyed by the device name, and without one a
 * random GUID string is used.
 */
using System;
using System.Diagnostics.CodeAnalysis;
using BelleRo.Utilities.Parameters;

namespace BelleRo.Acquisition
{
    [SuppressMessage("Microsoft.Naming", "CA1710:IdentifiersShouldHaveCorrectSuffix")]
    public class MouseControlSettingItem : ParameterSuite
    {
        const string _DeviceNameID = "DeviceName";
        const string _SpinUnitID = "SpinUnit";

        public ValueParameter<String> DeviceName { get; private set; }
        public ValueParameter<double> SpinUnit { get; private set; }

        public MouseControlSettingItem()
            : this(Guid.NewGuid().ToString())
        {
        }

        public MouseControlSettingItem(String deviceName)
            : base(deviceName)
        {
            _Initialize(deviceName);
        }

        private void _Initialize(String deviceName)
        {
            // A null or empty name throws, so every item carries a usable name.
            if (String.IsNullOrEmpty(deviceName))
            {
                throw new ArgumentNullException("deviceName");
            }

            // Persistent but not modifiable, since the name identifies the device and is matched
            // against loaded device names.
            DeviceName = ValueParameter<String>.Create(this,
                _DeviceNameID,
                UserStrings.MouseControlSettingItemDeviceNameDisplayName,
                UserStrings.MouseControlSettingItemDeviceNameDescription,
                Facets.Read | Facets.Persistent, deviceName,
                null, null);

            // Defaults to 1.0, so one scroll line moves the device by one unit until the user
            // changes it.
            SpinUnit = ValueParameter<double>.Create(this,
                _SpinUnitID,
                UserStrings.MouseControlSettingItemSpinUnitDisplayName,
                UserStrings.MouseControlSettingItemSpinUnitDescription,
                Facets.Read | Facets.Persistent | Facets.Modifiable,
                1.0,
                null, null);
        }
    }
}
