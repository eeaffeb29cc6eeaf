using System;
using System.Diagnostics.CodeAnalysis;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Xml;
using System.Xml.Linq;
using BelleRo.Globals;
using BelleRo.Hardware;
using BelleRo.Utilities.Parameters;

namespace BelleRo.Acquisition
{
    // Describes a device parameter to control during an acquisition
    [SuppressMessage("Microsoft.Naming", "CA1710:IdentifiersShouldHaveCorrectSuffix")]
    public class DeviceSettingItem : ParameterSuite
    {
        protected DeviceSettingItem() : 
            this(Guid.NewGuid().ToString(), string.Empty, string.Empty)
        {}

        /// <summary>
        /// Empty names are allowed, and they leave the item unlinked; null names are rejected.
        /// </summary>
        protected DeviceSettingItem(string id, string deviceName, string parameterName)
            : base(id)
        {
            // Valid input parameters
            if (deviceName == null)
            {
                throw new ArgumentNullException("deviceName", "The device name cannot be null");
            }
            if(parameterName == null)
            {
                throw new ArgumentNullException("parameterName", "The parameter-Name cannot be null");
            }
            
            // create persistent parameters
            this.Usage = FixedEnumParameter<DeviceUsage>.Create(this, 
                UsagePropertyID, UsagePropertyDisplayName, UsagePropertyDescription,
                DefaultUsageValue);

            this.ParameterName = ValueParameter<string>.Create(this, 
                ParameterNameID, ParameterNameDisplayName, ParameterNameDescription, 
                parameterName);

            this.DeviceName = ValueParameter<string>.Create(this, 
                DeviceNameID, DeviceNameDisplayName, DeviceNameDescription, 
                deviceName);

            // set non persistent members
            this.DeviceParameter = null;
            this.IsAvailable = false;
        }

        protected IDeviceParameter DeviceParameter { get; private set; }

        public virtual ValueParameter Value { get; protected set; }
        public ValueParameter<string> DeviceName { get; private set; }
        internal ValueParameter<string> ParameterName { get; private set; }
        public FixedEnumParameter<DeviceUsage> Usage { get; private set; }
        public bool IsAvailable { get; private set; }

        // Must be called within beginUpdate/EndUpdate
        protected void LinkDevice(string deviceName, string parameterName)
        {
            this.IsAvailable = false;

            // Valid input parameters
            if (deviceName == null)
            {
                throw new ArgumentNullException("deviceName");
            }
            if (parameterName == null)
            {
                throw new ArgumentNullException("parameterName");
            }

            // Save the devicename and parameter name
            this.DeviceName.SetValue(deviceName);
            this.ParameterName.SetValue(parameterName);

            // Empty names skip the device lookup, so the item stays unavailable.
            if (deviceName.Length > 0 && parameterName.Length > 0)
            {
                // Check existence of the device
                var device = LocateLoadedDeviceOrCamera(deviceName);
                if (device != null && device.IsOpen && device.Parameters.ContainsKey(parameterName))
                {
                    // the device, or camera has been found
                    this.IsAvailable = true;
                    this.Usage.Value = device.Usage;

                    this.DeviceParameter = device.Parameters[parameterName];

                    // Create parameter, if not exists
                    if (this.Value == null)
                    {
                        LinkValueParameterToDevice(DeviceParameter, device.Usage);
                        if (this.Value != null) (this.Value).SetIsVisible(DeviceParameter.GetIsVisible());
                    }
                }
            }
            // Raised on every call, whether or not availability changed.
            this.RaisePropertyChangedEvent(IsAvailableID);
        }

        // Write to xml
        public override void ToXml(XmlWriter xmlWriter)
        {
            ToXmlPrologue(xmlWriter, "deviceSettingItem");

            xmlWriter.WriteAttributeString("deviceName", this.DeviceName.GetValue());
            xmlWriter.WriteAttributeString("parameterName", this.ParameterName.GetValue());
            xmlWriter.WriteAttributeString("deviceUsage", this.Usage.GetValue().ToString(CultureInfo.InvariantCulture));

            ToXmlBody(xmlWriter);

            ToXmlEpilogue(xmlWriter);
        }

        // Create from xml
        public override void FromXml(XElement xmlElement)
        {
            bool cameraUpdate = false;

            FromXmlPrologue(xmlElement, "deviceSettingItem");

            // Get device name
            var deviceNameAttribute = xmlElement.Attribute("deviceName");
            if (deviceNameAttribute == null)
                throw new FileFormatException("Device name not found");

            // Get parameter name
            var parameterNameAttribute = xmlElement.Attribute("parameterName");
            if (parameterNameAttribute == null)
                throw new FileFormatException("Device parameter name not found");

            // Get the device usage
            var usageAttribute = xmlElement.Attribute("deviceUsage");
            if (usageAttribute == null)
                throw new FileFormatException("Device usage not found");
            // Throws FormatException if the usage attribute is not an integer.
            var usage = Int32.Parse(usageAttribute.Value, CultureInfo.InvariantCulture);

            string devName = deviceNameAttribute.Value;
            Usage.SetValue(usage);

            // BasicAcq assumes that the only protocol that can trigger the camera is the channel protocol
            // There might be other special protocols that is built into the camera type and deviceusage 
            // is camera. This special protocol is not in our control and never saved into the xml files 
            // So when we export the project, the setting items in the channel may change the camera name. 
            // 
            // When the device is trigger-type (camera is always the trigger)
            // and the loaded camera is different from the camera in the preset, the camera name is replaced
            // by the loaded camera's name. 
            if (usage == (int) DeviceUsage.Camera)
            {
                string loadedCamName = AcquisitionManager.Manager.ActiveCameraName;
                // A camera item is moved onto the active camera unless no camera is loaded.
                if (loadedCamName != NameOfEmptyCamera && !devName.Equals(loadedCamName))
                {
                    devName = loadedCamName;
                    cameraUpdate = true;
                }
            }

            // link the device name to this setting item
            LinkDevice(devName, parameterNameAttribute.Value);

            if(!this.IsAvailable)
            {
                // This is to privde backward compatible for MM4.1
                // In MM5.0, all the parameter values of the device setting do not link to the device, nor to the camera.
                // The values are cached in this DeviceSettingItem. In MM4.1, if the device exists, we link to the device value directly. 
                // If the device does not exist yet, we create a value for the deviceSetting item so that the values is cached. 
                // When the device is loaded, we re-link the value by searching the value in DeviceSetting item. 
                var xmlParamElement = xmlElement.Elements().FirstOrDefault(element => element.Attribute(ElementIdAttributeName).Value == parameterNameAttribute.Value);
                
                if (xmlParamElement != null)
                {
                    this.Value = ValueParameter.CreateParameterFromXml(this, xmlParamElement);
                    this.Value.SetIsPersistent(true);
                }                
            }

            // The body is read after Value is created, so that the saved values can fill it.
            FromXmlBody(xmlElement);

            // After a camera swap, an enum value from another camera may be out of range, so it is
            // replaced with the live value of the new camera.
            if (IsAvailable && this.DeviceParameter is IEnumParameter)
            {
                 if(cameraUpdate && this.Value != null)
                 {
                     //Force to update the LocalValue to CurrentCameraValue
                     Value.SetValueAsObject(DeviceParameter.GetValueAsObject());
                 }
            }
        }

        // Create the value paramameter
        protected virtual void LinkValueParameterToDevice(IDeviceParameter parameter, DeviceUsage usage)
        {
            if (parameter == null)
            {
                throw new AcquisitionFailureException("Attempted to link a null parameter to a device");
            }
            CreateValueParameter(parameter, usage);
        }

        /// <summary>
        /// Types that match none of these branches leave Value null.
        /// </summary>
        protected virtual void CreateValueParameter(IDeviceParameter parameter, DeviceUsage usage)
        {
            if (parameter is IEnumParameter)
            {
                _LinkEnumParameterToDevice(parameter);
            }
            else if (parameter is DeviceParameterBase<bool>)
            {
                _LinkValueParameterToDevice<bool>(parameter);
            }
            else if (parameter is DeviceParameterBase<int>)
            {
                _LinkValueParameterToDevice<int>(parameter);
            }
            else if (parameter is DeviceParameterBase<double>)
            {
                _LinkValueParameterToDevice<double>(parameter);
            }
            else if (parameter is DeviceParameterBase<string>)
            {
                _LinkValueParameterToDevice<string>(parameter);
            }
        }

        private void _LinkEnumParameterToDevice(IDeviceParameter parameter)
        {
            this.Value = DynamicEnumParameter.Create(
                this,
                parameter.Name,
                parameter.DisplayName,
                parameter.Description,
                (Facets.DefaultFlags | Facets.Persistent),
                ((IEnumParameter) parameter).EnumNames,
                (int) parameter.GetValueAsObject(),
                null);
        }

        private void _LinkValueParameterToDevice<T> (IDeviceParameter parameter) where T : IComparable
        {
            this.Value = ValueParameter<T>.Create(
                this,
                parameter.Name,
                parameter.DisplayName,
                parameter.Description,
                (Facets.DefaultFlags | Facets.Persistent),
                (T) parameter.GetValueAsObject());
        }

        // Returns a device that is both loaded and has the given name
        protected static IDevice LocateLoadedDeviceOrCamera(string deviceName)
        {
            // The active camera is checked before the other loaded devices, so when names collide
            // the camera wins.
            if (HardwareManager.ActiveCamera != null && HardwareManager.ActiveCamera.Name == deviceName)
            {
                return HardwareManager.ActiveCamera;
            }
            return (from d in HardwareManager.LoadedDevices where d.Name == deviceName select d).FirstOrDefault();
        }

        public static string GenerateItemName(string deviceName, string parameterName)
        {
            // Example: device "Stage" and parameter "Z" give "Stage.Z".
            return deviceName + "." + parameterName;
        }

        internal void RelinkToDevice()
        {
            LinkDevice(this.DeviceName.GetValue(), this.ParameterName.GetValue());
        }

        public override string ToString()
        {
            if (this.ParameterName != null)
            {
                return this.ParameterName.GetValue();
            }
            return base.ToString();
        }

    #region Strings

        private const string DeviceNameID = "Device Name";
        private const string DeviceNameDescription = "Device Name";
        private const string DeviceNameDisplayName = "Device Name";
        private const string IsAvailableID = "IsAvailable";
        private const string ParameterNameID = "Parameter Name";
        private const string ParameterNameDescription = "Parameter Name";
        private const string ParameterNameDisplayName = "Parameter Name";
        private const string UsagePropertyDescription = "Usage";
        private const string UsagePropertyDisplayName = "Usage";
        private const string UsagePropertyID = "Usage";
        private const string NameOfEmptyCamera = "No Camera";
        private const string ElementIdAttributeName = "id";
        private const int DefaultUsageValue = 1;

    #endregion
    }
}
