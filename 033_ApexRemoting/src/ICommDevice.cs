using System.Runtime.InteropServices;

namespace Apex.Remoting
{
    /// <summary>
    /// Before user can get control over communication device user must to  
    /// specify which device he wants to communicate with. To do that user must fill out DeviceInfo structure      
    /// </summary> 
    [ComVisible(false)]
    public interface ICommDevice 
    {
        /// <summary>
        /// communication device type name: SofMax Pro, SpectraMax M2, ...
        /// </summary>  
        string Type { get; }
        /// <summary>
        /// port being used by the device, if the device is comport based
        /// </summary> 
        string Port { get; }
        /// <summary>
        /// the serial number id of the device
        /// </summary> 
        string SerialNr { get; }
        /// <summary>
        /// the guid reference to the device
        /// </summary> 
        string Guid { get; }
        /// <summary>
        /// state of the device: offline, online, busy, etc ...
        /// </summary> 
        DeviceStates State { get; }
        /// <summary>
        /// can the device act like a picovue (async device)
        /// can be true for SoftmaxPro5 and SM devices
        /// and false for all reader devices
        /// </summary> 
        bool CanListen { get; }
        /// <summary>
        /// Settable, unlike the other device identity members.
        /// </summary>
        string Alias { get; set; }
        /// <summary>
        /// Compare with State; no link between IsBusy and DeviceStates.Busy is given here.
        /// </summary>
        bool IsBusy { get; }
        /// <summary>
        /// Two text renderings of the device; their formats are defined by the implementer.
        /// </summary>
        string ToPreviewString();
        /// <summary>
        /// Compare with GetDevice's includeRawPorts flag, which filters raw-port devices.
        /// </summary>
        bool RawAccess { get; }
        string ToShortDetailedString(); 
    }
}
