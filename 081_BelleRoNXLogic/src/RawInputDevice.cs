namespace BelleRo.NX.Logic
{
    using System;
    using BelleRo.Utilities.BaseTypes;
    using BelleRo.Utilities.Parameters;
    using Microsoft.Practices.Composite.Events;

    /// <summary>
    /// Stores the mapping of raw input devices to hardware keys
    /// </summary>
    [System.Diagnostics.CodeAnalysis.SuppressMessage("Microsoft.Naming", "CA1710:IdentifiersShouldHaveCorrectSuffix")]
    public class RawInputDevice : ParameterSuite
    {
        private const string _deviceHandleId = "DeviceHandle";
        private const string _deviceNameId = "DeviceName";
        private const string _nameId = "Name";

        public const string DefaultName = "< None >";
        /// <summary>
        /// Shared placeholder entry whose name and device name both show "&lt; None &gt;" and whose
        /// handle is the default handle.
        /// </summary>
        private static readonly RawInputDevice s_default = new RawInputDevice(DefaultName, DefaultName, BelleRo.NX.Logic.DeviceHandle.Default);

        public static RawInputDevice Default
        {
            get
            {
                return s_default;
            }
        }
         /// <summary>
        /// Gets or sets a user-defined name for the RawInputMapping object.  This is what the
        /// user sees in the Combo List.
        /// </summary>
        public ValueParameter<string> Name
        {
            get;
            private set;
        }

        /// <summary>
        /// Gets or sets the name of the device as specified by the Windows Codebase.
        /// </summary>
        public ValueParameter<string> DeviceName
        {
            get;
            private set;
        }

        /// <summary>
        /// Gets or sets the handle assigned by the Windows Codebase to the device described in the Device Name variable.
        /// </summary>
        public ValueParameter<DeviceHandle> DeviceHandle
        {
            get;
            private set;
        }

        /// <summary>
        /// Parameterless constructor, presumably for loading stored entries; the name, device name
        /// and handle start empty or at the default.
        /// </summary>
        public RawInputDevice()
            : this(string.Empty, string.Empty, BelleRo.NX.Logic.DeviceHandle.Default)
        {
        }

        /// <summary>
        /// Each instance gets a fresh GUID as its suite name, so two mappings never share an
        /// identity, even when they have the same device.
        /// </summary>
        private RawInputDevice(string name, string deviceName, DeviceHandle deviceHandle)
            : base(Guid.NewGuid().ToString())
        {
            this.Name = ValueParameter<string>.Create(this, _nameId, string.Empty, string.Empty, name);
            this.DeviceName = ValueParameter<string>.Create(this, _deviceNameId, string.Empty, string.Empty, deviceName);
            this.DeviceHandle = ValueParameter<DeviceHandle>.Create(this, _deviceHandleId, string.Empty, string.Empty, deviceHandle);
        }
    }
}
