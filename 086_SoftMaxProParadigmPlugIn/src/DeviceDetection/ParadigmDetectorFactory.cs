/*
 * Builds instrument detectors bound to a comm server. The factory's static constructor first
 * points the resource reader's directory lookup at the versioned data subfolder, then obtains a
 * default connection from ParadigmDetector.DefaultCommServerConnection. That getter copies
 * configured COM port lists into the listener config and then connects using the client config. A
 * detector joins the server as an attendee, refreshes it at most once per 20 seconds across all
 * instances, and collects devices whose lowercased alias contains the recognition string and which
 * are online, then exits. GetReaderObject uses that scan to choose between an offline reader and
 * an online reader attached to the matching device.
 */
using System;

using Nordanix.ResourceReader;
using Apex.Device;
using Apex.Remoting;
using GALRARIX.ExceptionLogging;
using SoftMaxPro.Constants;
using SoftMaxPro.ReaderFramework;
using SoftMaxPro.ReadersCommon;
using System.Collections.Generic;
using SoftMaxPro.Utilities;

namespace SoftMaxPro.ParadigmPlugIn.DeviceDetection
{
    /// <summary>
    /// Detector class for all instruments except the M2 and M3 family.
    /// </summary>
    public static class ParadigmDetectorFactory
    {
        /// <summary>
        /// Filled by the static constructor and replaceable through DefaultCommServer;
        /// GenerateDefaultInstrumentDetector reads it on each call.
        /// </summary>
        private static ICommServer _defaultCommServer;

        /// <summary>
        /// The version subfolder is set before DefaultCommServerConnection runs, because that
        /// getter builds its config paths from DirectoryLookup.
        /// </summary>
        static ParadigmDetectorFactory()
        {
           // Set the default ResourceReader Directory Lookup to check from the SMP 
            // Data folder with the version sub folder.
            DirectoryLookup.VersionSubFolder = SMPConstants.GetSmpApplicationDataSubfolderWithVersion;
            // The connection is made when the factory is first touched, not when a detector is
            // first requested.
            _defaultCommServer = ParadigmDetector.DefaultCommServerConnection;
        }

        /// <summary>
        /// Replacing the value only affects detectors generated afterwards; detectors already
        /// created keep their own server.
        /// </summary>
        public static ICommServer DefaultCommServer
        {
            set { _defaultCommServer = value; }
            get { return _defaultCommServer; }
        }

        /// <summary>
        /// Throws ArgumentNullException when commServer is null.
        /// </summary>
        public static IInstrumentDetector GenerateInstrumentDetector(ICommServer commServer)
        {
            return ParadigmDetector.GenerateInstrumentDetector(commServer);
        }

        public static IInstrumentDetector GenerateDefaultInstrumentDetector()
        {
            // If DefaultCommServer was set to null, this throws ArgumentNullException.
            return ParadigmDetector.GenerateInstrumentDetector(DefaultCommServer);
        }
    }

    public class ParadigmDetector : IInstrumentDetector
    {
        /// <summary>
        /// Holds the last reader found by GetReaderObject, or null when no online device matched.
        /// </summary>
        protected FluoroNG mReader;
        private readonly ICommServer mCommServer;
        private CommClientSink mSink;
        /// <summary>
        /// Static, so the refresh throttle is shared by all detectors; the default DateTime lies
        /// far in the past, so the first ServerRefresh always refreshes.
        /// </summary>
        private static DateTime LastRefreshTime = new DateTime();
        private const int RefreshTimeMinumInterval = 20; // in sec

        /// <summary>
        /// Name of an app setting: while it is enabled the COM port lists are copied, and
        /// CopyListOfComPorts turns it off afterwards.
        /// </summary>
        private static string mCopyComPortPropertyName = "Enable_CopyComPortListToListener";

        public static IInstrumentDetector GenerateInstrumentDetector(ICommServer commServer)
        {
            if (commServer == null) throw new ArgumentNullException();
            return new ParadigmDetector(commServer);
        }

        /// <summary>
        /// Compared against aliases after they are lowercased, so it must stay lowercase to match.
        /// </summary>
        protected string MRecognitionString = "paradigm";

        protected ParadigmDetector(ICommServer commServer)
        {
            mCommServer = commServer;
        }

        /// <summary>
        /// Writes each port from the chosen SMP list into Listener.exe.config with its "exclude"
        /// property set to "True" for the black list or "False" for the white list. It returns at
        /// once when the setting is disabled, and any failure is only traced.
        /// </summary>
        private static void CopyBlackAndWhiteListFromSmpToCommServer(bool blackList)
        {
            if (!SettingsUtility.IsPropertyEnabled(mCopyComPortPropertyName))
                return;

            string dotNetUiPath = GetMultimodePath();

            string fullPath = dotNetUiPath + "templates\\Listener.exe.config";

            try
            {
                ConnectablePort.OpenConfig(fullPath);
                List<string> listToAdd = SettingsUtility.GetListOfComPortsFromConfigFile(blackList);
                foreach (string comPort in listToAdd)
                {
                    ConnectablePort.SetCustomProperty(comPort, "exclude", blackList.ToString());
                }
                ConnectablePort.CloseConfig(true, false);
            }
            catch (Exception e)
            {
                System.Diagnostics.Trace.WriteLine("Error CopyBlackAndWhiteListFromSmpToCommServer: " + e.Message);            }
        }

        /// <summary>
        /// The black list is copied before the white list. The setting is then set to false so
        /// later calls skip the copy, even when a copy failed, because those failures are caught
        /// inside CopyBlackAndWhiteListFromSmpToCommServer.
        /// </summary>
        public static void CopyListOfComPorts()
        {
            try
            {
                CopyBlackAndWhiteListFromSmpToCommServer(true);
                CopyBlackAndWhiteListFromSmpToCommServer(false);
                SettingsUtility.AddOrUpdateAppSetting(mCopyComPortPropertyName, false.ToString());
            }
            catch (Exception e)
            {
                System.Diagnostics.Trace.WriteLine("Error DefaultCommServerConnection: " +  e.Message);
            }
        }

        /// <summary>
        /// Each read repeats the list copy and connects again. Whether the server was started for
        /// this run is discarded.
        /// </summary>
        public static ICommServer DefaultCommServerConnection
        {
            get
            {
                CopyListOfComPorts();

                bool isCommServerStartedForCurrentRun;
                // Host an RO through the CommServer via the Remoting (.net) plug-in.
                ICommServer commServer = ServerConfig.ConfigureAndConnectToServer(GetMultimodePath() + "templates\\Client.exe.config"
                    , out isCommServerStartedForCurrentRun);
                return commServer;
            }
        }

        /// <summary>
        /// A new sink is created on every join; ServerExit uses its AttendeeID, so a join must come
        /// before each exit.
        /// </summary>
        protected void ServerJoin()
        {
            mSink = new CommClientSink(false);
            mCommServer.Join(mSink.AttendeeID, mSink);
        }

        protected void ServerRefresh()
        {
            // Example: last refresh at 10:00:00. A call at 10:00:15 gives 15 seconds, not above
            // 20, so there is no refresh; a call at 10:00:21 refreshes and resets the time.
            if ((DateTime.Now - LastRefreshTime).TotalSeconds > RefreshTimeMinumInterval)
            {
                System.Diagnostics.Trace.WriteLine("###############CommServer refresh");
                mCommServer.Refresh();
                LastRefreshTime = DateTime.Now;
            }
        }

        protected void ServerExit()
        {
            mCommServer.Exit(mSink.AttendeeID);
        }

        /// <summary>
        /// True when at least one online device with a matching alias was found; port lists their
        /// ports.
        /// </summary>
        public bool IsConnected(out List<string> port)
        {
            GetPortsForConnectedReaders(out port, false);
            return (port.Count > 0);
        }

        /// <summary>
        /// Versions are collected only when checkInstrumentVersion is true. After an exception,
        /// whatever was gathered so far is returned in both lists.
        /// </summary>
        protected List<InstrumentVersion> GetPortsForConnectedReaders(out List<string> port, bool checkInstrumentVersion)
        {
            port = new List<string>();
            List<InstrumentVersion> versions = new List<InstrumentVersion>();
            try
            {
                ServerJoin();

                ServerRefresh();

                foreach (ICommDevice device in mCommServer.Devices)
                {
                    string alias = device.Alias.ToLower();
                    // Placeholders are ordered alias {0}, state {1}, port {2}, serial {3}, so the
                    // state prints last.
                    System.Diagnostics.Trace.WriteLine(string.Format("Instrument {0} on {2} with Serial#: {3} is {1}", alias, device.State.ToString(), device.Port, device.SerialNr));
                    if (alias.Contains(InstrumentRecognitionString))
                    {
                        if (device.State == DeviceStates.Online)
                        {
                            if (checkInstrumentVersion)
                            {
                                versions.Add(GetInstrumentVersionFromDevice(device));
                            }

                            port.Add(device.Port);
                        }
                    }
                }
                ServerExit();
            }
            catch (Exception e)
            {
                ExceptionLogger.LogException(e);
                System.Diagnostics.Trace.WriteLine("ParadigmDetector::IsConnected: " + e.Message);
            }

            return versions;
        }

        /// <summary>
        /// Opens a temporary online reader on the device only to read its version, then disconnects
        /// it.
        /// </summary>
        protected virtual InstrumentVersion GetInstrumentVersionFromDevice(ICommDevice device)
        {
            Fluoro reader = CreateOnlineReader();
            reader.CommDevice = device;
            reader.Connect(true);
            InstrumentVersion version = reader.FluoroConfig.InstrumentIdentity.Version;
            reader.Disconnect();

            return version;
        }

        /// <summary>
        /// Any empty value, or a value holding the localized "offline" text, gives an offline
        /// reader. So does a port that is not among the connected readers. Otherwise it returns the
        /// online reader for that port, or null if none matches.
        /// </summary>
        public object GetReaderObject(string communication, int version)
        {
            // Contains is case-sensitive, so the offline text matches only if the resource value
            // is itself lowercase.
            if (string.IsNullOrEmpty(communication) || communication.ToLower().Contains(Properties.Resources.Offline))
                return CreateOfflineReader(version);

            List<string> list;
            bool isconnected = false;
            // This scan does its own join, refresh and exit before the second join below.
            IsConnected(out list);
            foreach (string port in list)
            {
                if (port == communication) isconnected = true;
            }

            if (!isconnected) return CreateOfflineReader(version);

            // Cleared so that a reader from an earlier call is not returned when nothing matches
            // now.
            mReader = null;

            try
            {
                ServerJoin();

                foreach (ICommDevice device in mCommServer.Devices)
                {
                    string alias = device.Alias.ToLower();

                    // The device is searched again, so one that went offline since the first scan
                    // yields null.
                    if (alias.Contains(InstrumentRecognitionString)
                        && device.State == DeviceStates.Online
                        && device.Port == communication) // search for device with correct port!
                    {
                        // The reader is only bound to the device here; no connection is opened.
                        mReader = CreateOnlineReader();
                        mReader.CommDevice = device;
                        break;
                    }
                }
                ServerExit();
            }
            catch (Exception e)
            {
                ExceptionLogger.LogException(e);
            }
            return mReader;
        }

        public virtual FluoroNG CreateOnlineReader()
        {
            return new FluoroNG(InstrumentCreator.GetSkinWithName(GetModelName()), null);
        }

        public virtual FluoroNG CreateOfflineReader(int version)
        {
            // Builds a reader holding all cartridges from the skin for GetModelName.
            return FluoroNG.CreateReaderObjectWithAllCartridges(InstrumentCreator.GetSkinWithName(GetModelName()));
        }

        public virtual string GetModelName()
        {
            return "SpectraMax Paradigm";
        }

        /// <summary>
        /// Tests access by opening and closing the serial port; any exception, such as the port
        /// being in use, gives false after logging.
        /// </summary>
        public static bool CanAccessPort(string portName)
        {
            try
            {
                System.IO.Ports.SerialPort testSerialPort = new System.IO.Ports.SerialPort(portName);
                testSerialPort.Open();
                testSerialPort.Close();
                return true;
            }
            catch (Exception e)
            {
                System.Diagnostics.Trace.WriteLine("Can not access the port: " + portName +" due to exception " + e.Message);
                ExceptionLogger.LogException(e);
                return false;
            }
        }

        protected InstrumentCreator InstrumentCreator
        {
            // Each access creates a new InstrumentCreator rooted at the skins folder.
            get { return new InstrumentCreator(GetMultimodePath() + "\\skins"); }
        }

        private static string GetMultimodePath()
        {
            return DirectoryLookup.GetAllUsersBaseDir;
        }

        /// <summary>
        /// Subclasses override this to recognize other instruments by their alias.
        /// </summary>
        protected virtual string InstrumentRecognitionString
        {
            get { return MRecognitionString; }
        }

        protected ICommServer CommServer
        {
            get { return mCommServer; }
        }
    }
}
