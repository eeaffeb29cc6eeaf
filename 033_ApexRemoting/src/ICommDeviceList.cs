using System.Collections.Generic;

namespace Apex.Remoting
{
    /// <summary>
    /// device list interface
    /// </summary>
    public interface ICommDeviceList
    {
        /// <summary>
        /// add device to list
        /// </summary>
        /// <param name="item">device to add</param>
        void Add(ICommDevice item);
        /// <summary>
        /// remove all from list
        /// </summary>
        void Clear();
        /// <summary>
        /// checks whether device already exists
        /// </summary>
        /// <param name="item">device to check</param>
        /// <returns>true if exist</returns>
        bool Contains(ICommDevice item);
        /// <summary>
        /// num of devices in list
        /// </summary>
        int Count { get;}
        /// <summary>
        /// get list of devices
        /// </summary>
        /// <returns>list of devices</returns>
        List<ICommDevice>.Enumerator GetEnumerator();
        /// <summary>
        /// transfors device list to array
        /// </summary>
        /// <returns>devices in list</returns>
        ICommDevice[] ToArray();
        /// <summary>
        /// removes device from list
        /// </summary>
        /// <param name="item">device to remove</param>
        /// <returns>true if device found</returns>
        bool Remove(ICommDevice item);
        /// <summary>
        /// get the device present on the specified port
        /// </summary>
        /// <param name="port">port to check</param>
        /// <returns>device or null</returns>
        CommDevice GetDeviceOnPort(ConnectablePort port);
        /// <summary>
        /// gets the device on the specified port
        /// </summary>
        /// <param name="typeName">name of device type</param>
        /// <param name="serialNr">serial number of device</param>
        /// <param name="includeRawPorts">include device or not</param>
        /// <returns>device or null</returns>
        CommDevice GetDevice(string typeName, string serialNr, bool includeRawPorts);
        /// <summary>
        /// create an installed instrument
        /// </summary>
        /// <param name="skin">skin or null</param>
        /// <param name="port">port where installed</param>
        /// <param name="sn">serial or null</param>
        /// <returns>device or null</returns>
        ICommDevice InstallInstrument(InstrumentSkin skin, ConnectablePort port, string sn);
        /// <summary>
        /// uninstall the device with the provided serial
        /// </summary>
        /// <param name="dev2Remove">device to remove</param>
        void UninstallInstrument(ICommDevice dev2Remove);
        /// <summary>
        /// has the imported device list the device on the specified port
        /// </summary>
        /// <param name="portName">port name to check</param>
        /// <returns>trueif it has the device on the port</returns>
        bool HasDeviceOnPort(string portName);
    }
}
