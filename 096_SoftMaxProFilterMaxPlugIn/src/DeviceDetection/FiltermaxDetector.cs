/*
 * Finds FilterMax and DTX readers through a communication server and builds Fluoro reader objects
 * for them. IsConnected joins the server with a client sink, refreshes its device list and, for
 * each online device whose alias names a FilterMax or DTX, records its port and version at the
 * same index of two lists. GetReaderObject uses those lists to confirm that the requested port
 * carries the requested version, then joins the server again to bind that device to a new reader
 * stored in the static field. When the port is missing, marked offline or the version differs, it
 * returns an offline reader with all sliders instead. Both kinds of reader load a skin, named by
 * GetModelName, from the skins folder under the base directory.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using Apex.Device;
using Apex.Remoting;
using SoftMaxPro.FilterMaxPlugIn.Properties;
using SoftMaxPro.ParadigmPlugIn.DeviceDetection;

namespace SoftMaxPro.FilterMaxPlugIn.DeviceDetection
{
    /// <summary>
    /// Scanns for connected reader and verifies that the application 
    /// has correct version.
    /// </summary>
    public class FiltermaxDetector
    {
        /// <summary>
        /// Shared by every caller through Reader; GetReaderObject sets it only when it binds an
        /// online device.
        /// </summary>
        private static Fluoro reader;

        /// <summary>
        /// Check if reader device is connected to the computer
        /// </summary>
        /// <returns>True - it is connected, otherwise false</returns>
        public static bool IsConnected(out List<string> port, out List<FilterMaxVersion> fmaxVersion)
        {
            // The lists are created before the try, so any failure still leaves the caller with
            // empty, non-null lists and a false result.
            port = new List<string>();
            fmaxVersion = new List<FilterMaxVersion>();
            bool wulfResult;
            // Not reset for each device: a matching alias with none of f3, f5, 800 or 880 takes
            // the version of the previous match, or F5 if it is the first. For example, a plain
            // "dtx" alias that follows an "f3" device is recorded as F3.
            FilterMaxVersion fmVersion = FilterMaxVersion.F5;//default reader app.

            try
            {
                ParadigmDetector.CopyListOfComPorts();
                //Connect to the local server
                CommClientSink sink = new CommClientSink(false);
                ICommServer server = ServerConfig.ConfigureAndConnectToServer(GetMultimodePath() + "templates\\Client.exe.config", out wulfResult);
                server.Join(sink.AttendeeID, sink);
                server.Refresh();
                //Check for connected devices
                foreach (ICommDevice device in server.Devices)
                {
                    string deviceName = device.Alias.ToLower();
                    Trace.WriteLine(String.Format("Instrument {0} on {2} with Serial#: {3} is {1}",
                    deviceName, device.State.ToString(), device.Port,device.SerialNr));
                    if (deviceName.Contains("filtermax") || deviceName.Contains("dtx"))
                    {
                        // The checks run in order and the first hit wins, so "dtx 800" gives
                        // DTX800 before the "880" test is reached.
                        if (deviceName.Contains("f3"))
                            fmVersion = FilterMaxVersion.F3;
                        else if (deviceName.Contains("f5"))
                            fmVersion = FilterMaxVersion.F5;
                        else if (deviceName.Contains("800"))
                            fmVersion = FilterMaxVersion.DTX800;
                        else if (deviceName.Contains("880"))
                            fmVersion = FilterMaxVersion.DTX880;

                        // Only online devices are added, and always to both lists together, so
                        // port[i] and fmaxVersion[i] describe the same device.
                        if (device.State == DeviceStates.Online)
                        {
                            port.Add(device.Port);
                            fmaxVersion.Add(fmVersion);
                        }
                    }
                }
                // The catch swallows every exception, so a failure earlier in the try skips Exit
                // and returns whatever was collected so far.
                server.Exit(sink.AttendeeID);

            }
            catch
            {
            }

            //we should not fail if any(say 3) or all ports are used by some other application.
            if (port.Count > 0)
                return true;
            else
                return false;
        }

        static string GetMultimodePath()
        {
            return Nordanix.ResourceReader.DirectoryLookup.GetAllUsersBaseDir;

        }

        public static Fluoro Reader
        {
            get { return reader; }
            set { reader = value; }
        }

        public static Fluoro GetReaderObject(string communication, FilterMaxVersion desiredVersion)
        {
            // An empty name, or one containing the offline marker, gives an offline reader without
            // contacting the server.
            if (string.IsNullOrEmpty(communication) || communication.ToLower().Contains(Resources.Offline))
                return CreateOfflineReader(desiredVersion);

            List<string> devicePorts = new List<string>();
            List<FilterMaxVersion> fmVersions = new List<FilterMaxVersion>();
            bool deviceExists = false;

            IsConnected(out devicePorts, out fmVersions);
            for (int i = 0; i < devicePorts.Count; i++)
            {
                // check the desired version 
                if (devicePorts[i] == communication && fmVersions[i] == desiredVersion)
                    deviceExists = true;
            }

            if (!deviceExists)
                return CreateOfflineReader(desiredVersion);

            Fluoro found = null;
            try
            {
                bool multiModeTechInstalled;
                CommClientSink sink = new CommClientSink(false);
                ICommServer server = ServerConfig.ConfigureAndConnectToServer(GetMultimodePath() + "templates\\Client.exe.config", out multiModeTechInstalled);
                server.Join(sink.AttendeeID, sink);

                server.Refresh();
                //get instrument
                string deviceName;
                foreach (ICommDevice device in server.Devices)
                {
                    deviceName = device.Alias.ToLower();
                    // This second scan also accepts "zenyth" aliases and checks only the port and
                    // the online state. The version was already confirmed by the first pass.
                    if ((deviceName.Contains("FilterMax".ToLower()) || deviceName.Contains("dtx") || deviceName.Contains("zenyth")) &&
                        (device.State == DeviceStates.Online && device.Port == communication))
                    {
                        // Control is gained and released at once, and the returned stream is not
                        // read.
                        MemoryStream ms = server.GainControl(sink.AttendeeID, device, device.State);
                        server.ReleaseControl(sink.AttendeeID, true);
                        // The reader is built from desiredVersion, not from the device alias,
                        // which is why the version check above is needed.
                        found = CreateNewReader(desiredVersion);
                        found.CommDevice = device;
                        reader = found;
                        break;
                    }
                }
                server.Exit(sink.AttendeeID);
            }
            catch (Exception ex)
            {
                // After a logged failure null is returned, never an earlier reader, so the
                // caller can try again.
                GALRARIX.ExceptionLogging.ExceptionLogger.LogException(ex);
            }
            return found;
        }

        static Fluoro CreateNewReader(FilterMaxVersion version)
        {
            Apex.Remoting.InstrumentCreator creator = new InstrumentCreator(GetMultimodePath() + @"\skins");
            // An online reader is given the skin and a null second argument, while the offline
            // path uses CreateReaderObjectWithAllSliders.
            return new Fluoro(creator.GetSkinWithName(GetModelName(version)), null);
        }

        static Fluoro CreateOfflineReader(FilterMaxVersion version)
        {
            Apex.Remoting.InstrumentCreator creator = new InstrumentCreator(GetMultimodePath() + @"\skins");
            return Fluoro.CreateReaderObjectWithAllSliders(creator.GetSkinWithName(GetModelName(version)));
        }

        public static string GetModelName(FilterMaxVersion fmaxVersion)
        {
            // The default case covers F5_81_FP and None, so both get the F5 skin name.
            switch (fmaxVersion)
            {
                case FilterMaxVersion.F3:
                    return "FilterMax F3";
                case FilterMaxVersion.F5:
                    return "FilterMax F5";
                case FilterMaxVersion.DTX800:
                    return "DTX 800";
                case FilterMaxVersion.DTX880:
                    return "DTX 880";
                default:
                    return "FilterMax F5";
            }
        }

        /// <summary>
        /// Checks if the port can be opened; returns TRUE if can;
        /// </summary>
        /// <param name="portName">Port name, e.g. COM1</param>
        /// <returns>False, if cannot open the port which is 'in use' by some other application</returns>
        public static bool CanAccessPort(string portName)
        {
            //Try connecting to the port
            try
            {
                // Opening and closing the port at once only tests whether it is free. A port held
                // by another application throws, and the exception is traced, logged and turned
                // into false.
                System.IO.Ports.SerialPort SerialPortInUse = new System.IO.Ports.SerialPort(portName);
                SerialPortInUse.Open();
                SerialPortInUse.Close();

                return true;
            }
            catch (Exception ex)
            {
                Trace.WriteLine("Can not access the port: " + portName + " due to exception " + ex.Message);
                GALRARIX.ExceptionLogging.ExceptionLogger.LogException(ex);
                return false;
            }
        }
    }
}
