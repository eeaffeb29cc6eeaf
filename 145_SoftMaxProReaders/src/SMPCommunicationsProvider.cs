using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.IO.Ports;
using System.Linq;
using System.Management;
using System.Threading;
using System.Threading.Tasks;
using GALRARIX.DeviceDetection;
using GALRARIX.DeviceInterface;
using GALRARIX.ExceptionLogging;
using SoftMaxPro.Logger;
using SoftMaxPro.Utilities;

namespace SoftMaxPro.Readers
{
    public class SMPCommunicationsProvider : CommunicationsProvider
    {
        #region Comm Port Detection

        /// <summary>
        /// Milliseconds allowed per serial port, so the device search waits in proportion to the
        /// number of ports.
        /// </summary>
        private const int WaitPerPort = 2000;

        #endregion

        private struct SearchDefinition
        {
            public SearchDefinition(string search, StringComparison compare) : this()
            {
                Compare = compare;
                SearchString = search;
            }

            public string SearchString { get; set; }
            public StringComparison Compare { get; set; }
        }

        /// <summary>
        /// BT is case sensitive so that ordinary names containing "bt" in lower case are not
        /// excluded; the other terms ignore case.
        /// </summary>
        private static SearchDefinition[] mSearchDefinitions =
        {
            new SearchDefinition("virtual", StringComparison.OrdinalIgnoreCase),
            new SearchDefinition("bluetooth", StringComparison.OrdinalIgnoreCase),
            new SearchDefinition("Bth", StringComparison.OrdinalIgnoreCase),
            new SearchDefinition("BT", StringComparison.Ordinal)
        };

        /// <summary>
        /// Only the keys are used, as the set of known port names; every value is stored as null.
        /// </summary>
        private Dictionary<string, Communication> mCommunicationNameMap =
            new Dictionary<string, Communication>();

        /// <summary>
        /// Shared open connections by port name, each with its own user count.
        /// </summary>
        private Dictionary<string, CommunicationInUse> mCommunicationInUseList = new Dictionary<string, CommunicationInUse>();

        private Dictionary<string, Communication> mSupportedCommunications = new Dictionary<string, Communication>();

        /// <inheritdoc/>
        public override ICollection<Communication> GetAvailableCommunications()
        {
            //update map
            GetSupportedCommunications();

            return (mSupportedCommunications.Values);
        }

        /// <inheritdoc/>
        public override void ReleaseAvailableCommunications()
        {
            // Releases one use per supported port; ports held elsewhere stay open until their
            // other users release them.
            foreach (var port in mSupportedCommunications)
            {
                ReleaseCommunication(port.Key);
            }
            // The pause gives the disposed ports time to close before they can be reopened.
            Thread.Sleep(500);
            mSupportedCommunications.Clear();
        }

        /// <inheritdoc/>
        public override Communication GetCommunication(string communicationName)
        {
            // The map is built lazily on first use, so a port added later is only seen after
            // GetAvailableCommunications or a release and refresh.
            if (mCommunicationNameMap.Count == 0)
            {
                RefreshCommunicationNameMap();
            }

            if (mCommunicationNameMap.ContainsKey(communicationName))
            {
                return GetComPort(communicationName);
            }

            return null;
        }

        /// <inheritdoc/>
        public override void ReleaseCommunication(string communicationName)
        {
            if (string.IsNullOrEmpty(communicationName))
                return;

            if (mCommunicationInUseList.ContainsKey(communicationName))
            {
                // The entry is removed only once its count reaches zero, so the next GetComPort
                // creates a new port.
                if (mCommunicationInUseList[communicationName].ReleaseCommunication())
                {
                    //remove port
                    mCommunicationInUseList.Remove(communicationName);
                }
            }
        }

        /// <summary>
        /// Creates the Communication object and assigns it to a name if it doesn't exist or simply
        /// returns the object if it does
        /// </summary>
        private Communication GetComPort(string communicationName)
        {
            //try to use existing
            Communication comPort = null;
            if (mCommunicationInUseList.ContainsKey(communicationName))
            {
                comPort = mCommunicationInUseList[communicationName].GetCommunication();
                // A wrapper holding null is discarded so that a fresh port can be created.
                if (comPort == null)
                {
                    mCommunicationInUseList.Remove(communicationName);
                }
            }

            //if no existing port, create new one
            if (comPort == null)
            {
                try
                {
                    // If construction throws, nothing is added and null is returned; callers must
                    // treat null as an unavailable port.
                    comPort = CreateComPort(communicationName);

                    mCommunicationInUseList.Add(communicationName, new CommunicationInUse(comPort));
                }
                catch (System.IO.IOException)
                {
                    //Ignore port name in use or port not available
                }
                catch (System.ArgumentException)
                {
                    //Ignore cleared port and reference or port not ready
                }
                catch (System.InvalidOperationException ex)
                {
                    SmpLogger.Error(ex.Message);
                    // suppress exception and let driver display error message in readers tray
                }
                catch (UnauthorizedAccessException ex)
                {
                    SmpLogger.Error(ex.Message);
                    // suppress exception and let driver display error message in readers tray
                }
            }
            return comPort;
        }

        /// <summary>
        /// Create the ComPort to use
        /// </summary>
        /// <param name="communicationName">Name of port to use</param>
        /// <returns>Communication interface for read commands</returns>
        protected virtual Communication CreateComPort(string communicationName)
        {
            return new ComPortMaxline(communicationName);
        }

        /// <summary>
        /// Refresh the list of serial ports and remove any unopenable serial ports
        /// </summary>
        private void RefreshCommunicationNameMap()
        {
            lock (mCommunicationNameMap)
            {
                mCommunicationNameMap.Clear();

                //wild card search
                var serialPortNames = GetUsablePortNames();

                if (serialPortNames == null)
                {
                    return;
                }

                foreach (var name in serialPortNames)
                {
                    //port already in use by application, don't reopen it.
                    if (mCommunicationInUseList.ContainsKey(name))
                    {
                        // Ports this application already holds are listed without being opened
                        // again, since reopening them would fail.
                        mCommunicationNameMap.Add(name, null);
                        continue;
                    }

                    try
                    {
                        // Opening and disposing at once is only a test of whether the port can be
                        // opened.
                        CreateComPort(name).Dispose();

                        mCommunicationNameMap.Add(name, null);
                    }
                    catch (System.IO.IOException)
                    {
                        //Port name in use or port not available
                    }
                    catch (System.InvalidOperationException)
                    {
                        //Port not open
                    }
                    catch (System.UnauthorizedAccessException)
                    {
                        //Port already being used or please wait to open again after it is closed.
                    }
                    catch (System.ArgumentException)
                    {
                        //cleared port and reference
                    }
                }
            }
        }

        private void GetSupportedCommunications()
        {
            lock (mCommunicationNameMap)
            {
                // On failure the old map is kept and the error is only traced.
                try
                {
                    //List of CommPort objects that are not in use
                    mCommunicationNameMap = IterateAllPorts();
                }
                catch (Exception ex)
                {
                    System.Diagnostics.Trace.WriteLine("Error GetSupportedCommunications: " + ex.Message);
                }
            }
        }

        private Dictionary<string, Communication> IterateAllPorts()
        {
            var updatedCommunicationNameMap = new Dictionary<string, Communication>();

            var serialPortNames = GetUsablePortNames();

            if (serialPortNames == null)
            {
                return updatedCommunicationNameMap;
            }

            foreach (var name in serialPortNames)
            {
                // GetComPort adds a use for each port, and those uses are released in
                // ReleaseAvailableCommunications. Adding the same name to mSupportedCommunications
                // twice would throw.
                if (!updatedCommunicationNameMap.ContainsKey(name))
                {
                    if (mSupportedCommunications.ContainsKey(name))
                    {
                        updatedCommunicationNameMap.Add(name, null);
                        continue;
                    }

                    var comPort = GetComPort(name);

                    if (comPort != null)
                    {
                        updatedCommunicationNameMap.Add(name, null);
                        mSupportedCommunications.Add(name, comPort);
                    }
                }
            }

            return updatedCommunicationNameMap;
        }


        private static int GetTimeoutForAllPorts()
        {
            // With 3 ports, for example, the wait is 6000 ms. With no ports the wait is 0, so the
            // search is effectively not awaited.
            return WaitPerPort * SerialPort.GetPortNames().Length;
        }

        private static Collection<string> GetListOfComPortsFromConfigFile(string[] existingList, bool blackList)
        {
            if (!SettingsUtility.UseComPortListForPolling(blackList))
            {
                return new Collection<string>(existingList);
            }

            var comPortStrings = SettingsUtility.GetListOfComPortsFromConfigFile(blackList);
            var portList = new Collection<string>();

            foreach (var comPort in comPortStrings)
            {
                // The non-short-circuit | keeps every configured blacklist entry even if it is not
                // a present port; whitelist entries must exist in existingList.
                if (existingList.Contains(comPort) | blackList)
                {
                    portList.Add(comPort);
                }
            }

            SmpLogger.Trace(TraceEventId.ComPortDiscovery,
                "SMPCommsProvider.GetListOfComPortsFromConfigFile " + ((blackList) ? "BlackList" : "WhiteList"),
                portList.Aggregate("Ports found: ", (current, port) => current + port + ", "));

            return new Collection<string>(portList);
        }

         private static Collection<string> GetUsablePortNames()
        {
            // The whitelist from configuration narrows the present ports; the blacklist combines
            // detected Bluetooth and virtual ports with configured entries.
            var serialPortNames = GetListOfComPortsFromConfigFile(SerialPort.GetPortNames(), false);

            var bluetoothVirtualPortsNames = GetListOfComPortsFromConfigFile(GetBluetoothAndVirtualPorts(), true);

            var stringComparer = new IgnoreCaseStringComparer();
            var validatedPortNames = new Collection<string>();

            foreach (var portName in serialPortNames)
            {
                if (!bluetoothVirtualPortsNames.Contains(portName, stringComparer))
                {
                    try
                    {
                        // if the port has not been added by GetBluetoothAndVirtualPorts (driver detection)
                        // perform a slow test to make sure that it is a valid port for device polling
                        if (ComPortBase.IsComPortValid(portName))
                            validatedPortNames.Add(portName);
                    }
                    catch (System.IO.IOException)
                    {
                        //Port not available
                    }
                }
            }

            SmpLogger.Trace(TraceEventId.ComPortDiscovery, "SMPCommsProvider.GetUsablePortNames",
                            validatedPortNames.Aggregate("Ports found: ", (current, port) => current + port + ", "));
            System.Diagnostics.Trace.WriteLine("SMPCommsProvider.GetUsablePortNames count: " + validatedPortNames.Count);

            return validatedPortNames;
        }

        [System.Diagnostics.CodeAnalysis.SuppressMessage("Microsoft.Design",
            "CA1031:DoNotCatchGeneralExceptionTypes",
            Justification = "Expected exceptions not provided in documentation for Get")]
        private static string[] GetBluetoothAndVirtualPorts()
        {
            var stringCollection = new Collection<string>();
            var selectQuery = new SelectQuery("Win32_PnPEntity");
            try
            {
                ManagementObjectSearcher searcher;
                ManagementObjectCollection items = null;
                // The query runs on a worker thread, so a hung WMI call cannot block discovery
                // beyond the timeout.
                Action action = delegate
                {
                    try
                    {
                        // Create a new instance of ManagementObjectSearcher and assign it to
                        // the newly instantiated searcher.
                        searcher = new ManagementObjectSearcher(selectQuery);
                        // Get the collection of objects.
                        items = searcher.Get();                        
                    }
                    catch (Exception ex)
                    {
                        SmpLogger.Trace(TraceEventId.ComPortDiscovery, "SMPCommsProvider.GetBluetoothAndVirtualPorts", string.Empty);
                        ExceptionLogger.LogException(ex);
                        // Do nothing, this catch was added to prevent a .net bug where
                        // the user does not have the service provider.
                    }
                };                

                // only wait for a certain amount of time.
                ExecuteOnThreadUntilTimeOut(GetTimeoutForAllPorts(), action);

                // If the wait timed out, items may still be null and no ports are excluded; the
                // worker keeps running in the background.
                if (items != null)
                {
                    // Check the name of each item.
                    foreach (var item in items)
                    {
                        var name = item.GetPropertyValue("Name") as string;
                        //if name contains "(com" it is a com port
                        if (name != null && name.IndexOf("(com", StringComparison.OrdinalIgnoreCase) > -1)
                        {
                            if ((FindSearchStrings(name, mSearchDefinitions)))
                            {
                                var port = ExtractComPortName(name);
                                if (!string.IsNullOrEmpty(port))
                                {
                                    stringCollection.Add(port);
                                }
                            }
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                SmpLogger.Trace(TraceEventId.ComPortDiscovery, "SMPCommsProvider.GetBluetoothAndVirtualPorts", string.Empty);
                ExceptionLogger.LogException(ex);
                // Do nothing, this catch was added to prevent a .net bug where
                // the user does not have the service provider.
            }
            return stringCollection.ToArray();
        }


        private static void ExecuteOnThreadUntilTimeOut(int timeOut, Action parameterizedThreadStart)
        {
            var threadTask = Task.Run(parameterizedThreadStart);
            // On timeout the task is only logged, not cancelled.
            if (!threadTask.Wait(timeOut))
            {
                //Log message that the process timed out
                SmpLogger.Trace(TraceEventId.ComPortDiscovery, "SMPCommsProvider.ExecuteOnThreadUntilTimeOut", "Timeout reached");
            }
        }

        private static bool FindSearchStrings(string name, SearchDefinition[] searchDefinitions)
        {
            // finds any of the virtual port names such as "Bth", "BT", "virtual" in the name.
            return searchDefinitions.Any(definition => name.IndexOf(definition.SearchString, definition.Compare) > -1);
        }

        private static string ExtractComPortName(string name)
        {
            //find (com
            var i = name.IndexOf("(com", StringComparison.OrdinalIgnoreCase);
            // The first ")" in the whole name is used, so a parenthesis before "(com" yields an
            // empty result.
            var j = name.IndexOf(")", StringComparison.Ordinal);
            if ((i >= 0) && (j > i))
            {
                // Returns the text between the parentheses, for example "Device (COM3)" gives
                // "COM3".
                return name.Substring(i + 1, j - i - 1);
            }
            return string.Empty;
        }
    }
}
