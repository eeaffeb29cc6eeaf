using System;
using System.Runtime.InteropServices;

namespace Apex.Remoting
{
    /// <summary>
    /// When the component is connected to a server or to a local 
    /// communication service, it can use this settings to communicate to the server.
    /// 
    /// Normally when connected to a server this setting will have the value
    /// ConnectionManagementType.CommService.
    /// When used as part of the applications that run on the UserPCs it must have the value
    /// ConnectionManagementType.SelfManaged.
    /// 
    /// The user is not supposed to set this value. It is a must set by the hosting application.
    /// </summary>
    public enum ConnectionManagementType
    {
        /// <summary>
        /// CommService is 0, so an unassigned ConnectionManagementType value means CommService.
        /// </summary>
        CommService,
        SelfManaged,
    }

    /// <summary>
    /// The state of device. Where state get changed is described below:
    ///     previous state  --->    new state
    ///     
    ///     offline             ->  online 
    ///     online              ->  busy
    ///     busy                ->  online
    ///     online              ->  firmware update
    ///     firmware update     ->  online
    ///     
    ///     device               -> offline
    /// </summary>
    [ComVisible(false)]
    public enum DeviceStates
    {
        /// <summary>
        /// Offline is 0, so a default DeviceStates value reads as Offline.
        /// </summary>
        Offline = 0,
        Online = 1,
        Busy,
        FWUpdate,
    };

    /// <summary>
    /// Device Change reason
    /// </summary>
    [ComVisible(true)]
    public enum DeviceListChangeReason
    {
        /// <summary>
        /// device is added in device list
        /// </summary>
        Added,

        /// <summary>
        /// device is removed from device list
        /// </summary>
        Removed,

        /// <summary>
        /// device is changed in device list
        /// </summary>
        StateChanged
    };

    /// <summary>
    /// firmware files that can be updated
    /// </summary>
    [ComVisible(true)]
    public enum FWTypes
    {
        /// <summary>
        /// Instrument firmware
        /// </summary> 
        Instrument,
        /// <summary>
        /// PIC fimware
        /// </summary> 
        PIC,
        /// <summary>
        /// module firmware
        /// </summary> 
        Module,
        // No firmware part: a boot loader or whole-package file (038).
        None = 3,
        // Names the Paradigm plug-in (086) uses.
        Custom = 6,
        F_0 = 7,
    };

    /// <summary>
    /// Device action that is requested
    /// </summary>
    [Flags]
    public enum DeviceListTypes
    {
        /// <summary>
        /// device is online and ready for work
        /// </summary>
        Connected = 0x0001,

        /// <summary>
        /// device is offline or busy 
        /// </summary>
        Disconnected = 0x0002,

        /// <summary>
        /// COM & FTDI ports to use when detecting an instrument
        /// </summary>
        Ports = 0x0004,

        /// <summary>
        /// Exlude the instruments that only using the NET connection.
        /// </summary>
        ExcludeNET = 0x0008,

        /// <summary>
        /// Exclude all instruments that are using a COM connection.
        /// </summary>
        ExcludeCOM = 0x0010,

        /// <summary>
        /// Exclude all instruments that are using a USB connection.
        /// </summary>
        ExcludeUSB = 0x0020,

        /// <summary>
        /// Do not polll for devices, only return the device list as it was before.
        /// </summary>
        RememberDeviceList = 0x0040
    };
}
