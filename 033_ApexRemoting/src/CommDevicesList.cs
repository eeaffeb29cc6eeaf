/*
 * Holds the known communication devices, real instruments and raw port entries alike, as a plain
 * list with lookup, install and uninstall helpers for the polling code. Lookups scan in list order
 * and return the first match. Raw entries are skipped unless a call asks for them. The list itself
 * takes no locks.
 */
using System.Collections.Generic;
using System;
using Nordanix.ResourceReader;

namespace Apex.Remoting
{
    using System.IO;

    public class CommDevicesList : List<ICommDevice>, ICommDeviceList
    {
        #region Constructor

        /// <summary>
        /// Only Generate creates instances, and callers receive them as ICommDeviceList.
        /// </summary>
        private CommDevicesList()
        {
        }

        /// <summary>
        /// Generates a concrete instance of <see cref="CommDevicesList"/>.
        /// </summary>
        /// <returns>
        /// An interface to a concrete instance of CommDevicesList.
        /// </returns>
        public static ICommDeviceList Generate()
        {
            return new CommDevicesList();
        }

        #endregion

        /// <summary>
        /// Gets the device on port.
        /// </summary>
        /// <param name="port">The port.</param>
        /// <returns>A device on port or null.</returns>
        public CommDevice GetDeviceOnPort(ConnectablePort port)
        {
            // Raw entries are skipped, so the raw device kept for most ports is never returned
            // here. Devices match by SystemName, and the first match wins.
            foreach (ICommDevice device in this)
            {
                if (!device.RawAccess)
                {
                    var dev = device as CommDevice;
                    if (dev != null && dev.ConnectPort.SystemName == port.SystemName)
                    {
                        return dev;
                    }
                }
            }

            return null;
        }

        public bool HasDeviceOnPort(string portName)
        {
            foreach (ICommDevice device in this)
            {
                var dev = device as CommDevice;
                // Unlike GetDeviceOnPort, raw entries are included. A device counts only when it
                // is Online with a Family above zero, and portName is compared against its
                // SystemName.
                if (dev != null && dev.ConnectPort.SystemName == portName && dev.State == DeviceStates.Online && dev.Family > 0)
                {
                    return true;
                }
            }

            return false;
        }

        /// <summary>
        /// Gets the device.
        /// </summary>
        /// <param name="typeName">Name of the type.</param>
        /// <param name="serialNr">The serial nr.</param>
        /// <returns>A device or null.</returns>
        public CommDevice GetDevice(string typeName, string serialNr, bool includeRawPorts)
        {
            foreach (ICommDevice device in this)
            {
                // With includeRawPorts false only instruments can match; with true, raw port
                // entries can match too, and their type is the port name.
                if (!device.RawAccess || includeRawPorts)
                {
                    if (device.Type == typeName && device.SerialNr == serialNr)
                    {
                        var dev = device as CommDevice;
                        if (dev != null)
                        {
                            return dev;
                        }
                    }
                }
            }

            return null;
        }

        /// <summary>
        /// Installs the instrument.
        /// </summary>
        /// <param name="skin">The skin.</param>
        /// <returns>The new instrument.</returns>
        public ICommDevice InstallInstrument(InstrumentSkin skin, ConnectablePort port, string sn)
        {
            var sType = skin.Name;

            foreach (ICommDevice device in this)
            {
                // A device of the same type whose serial is still the NotAvailable marker acts as
                // a placeholder. It is returned instead of creating a new device, and it takes the
                // port and serial only when sn is known.
                if (device.Type == sType)
                {
                    if (device.SerialNr == CommDevice.NotAvailable)
                    {
                        if (sn != CommDevice.NotAvailable)
                        {
                            var dev = device as CommDevice;
                            if (dev != null)
                            {
                                dev.TakeShape(port, sn);
                            }
                        }

                        return device;
                    }
                }
            }

            CommDevice nd;

            // A new device always gets a fresh GUID. Port and serial are passed only when the port
            // is real and sn is non-empty; otherwise the device is created without them.
            if (port != ConnectablePort.NotAvailable && sn != string.Empty)
            {
                nd = new CommDevice(skin, skin.DefaultName, port, sn, Guid.NewGuid().ToString());
            }
            else
            {
                nd = new CommDevice(skin, skin.DefaultName, Guid.NewGuid().ToString());
            }

            this.Add(nd);

            return nd;
        }

        public void UninstallInstrument(ICommDevice dev2Remove)
        {
            foreach (ICommDevice device in this)
            {
                if (device.Type == dev2Remove.Type && device.SerialNr == dev2Remove.SerialNr)
                {
                    // A device that reports busy is not removed; the call throws instead.
                    if (device.IsBusy)
                    {
                        throw new ArgumentException("Device is not busy");
                    }

                    Remove(device);
                    var deviceTemplateDir = DirectoryLookup.GetTemplateDir;
                    // Example: alias Reader with serial n/a gives the file name Reader
                    // 0000_Instr.bin in the template folder.
                    string sFile = deviceTemplateDir + $"{device.Alias} {(device.SerialNr == "n/a" ? "0000" : device.SerialNr)}_Instr.bin";
                    if (File.Exists(sFile))
                    {
                        File.Delete(sFile);
                    }
                    System.Diagnostics.Trace.WriteLine($"Instrument {dev2Remove} deleted from Disk.");
                    // Returning right after Remove also ends the enumeration over a list that was
                    // just changed, which List would otherwise reject on the next step.
                    return;
                }
            }

            // Reached when no device has the same type and serial.
            throw new ArgumentException("Device not found");
        }

        /// <summary>
        /// Explicit implementations hand the base list's enumerator and array to callers that hold
        /// only the interface.
        /// </summary>
        System.Collections.Generic.List<ICommDevice>.Enumerator ICommDeviceList.GetEnumerator()
        {
            return base.GetEnumerator();
        }

        ICommDevice[] ICommDeviceList.ToArray()
        {
            return base.ToArray();
        }
    }
}
