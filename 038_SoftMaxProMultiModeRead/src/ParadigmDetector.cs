/*
 * Finds connected instruments of one fixed model through a shared communication server and builds
 * reader objects for them. A detector can only be made through GenerateInstrumentDetector, which
 * wraps the given server. Each scan joins the server with a fresh client sink, walks the device
 * list and exits again, so each public call runs its own session. GetInstrumentPorts returns the
 * ports of online devices whose lowercase alias contains the recognition string. GetObjectOnPort
 * repeats that scan to choose between an offline reader holding all cartridges and an online
 * reader bound to the matching device.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO.Ports;
using Nordanix.ResourceReader;
using Apex.Device;
using Apex.Extensibility.Interfaces;
using Apex.Remoting;
using GALRARIX.ExceptionLogging;

namespace SoftMaxPro.MultiModeRead
{
    class ParadigmDetector : IInstrumentDetector
    {
        protected FluoroNG _reader;
        private ICommServer _commServer;
        private CommClientSink _sink;
        public static IInstrumentDetector GenerateInstrumentDetector(ICommServer commServer)
        {
            if (null == commServer)
                throw new ArgumentNullException();

            return new ParadigmDetector(commServer);
        }

        private ParadigmDetector(ICommServer commServer)
        {
            _commServer = commServer;
        }

        private ICommServer DefaultCommServerConnection
        {
            get
            {
                bool internalServerStarted;
                // Connects using the client config in the templates folder under the all-users
                // base directory, and discards whether an internal server was started.
                return ServerConfig.ConfigureAndConnectToServer(GetMultimodePath() + @"templates\Client.exe.config", out internalServerStarted);
            }
        }

        private void ServerJoin()
        {
            // Each join makes a new sink and so a new attendee ID; ServerExit leaves under the ID
            // of the most recent join.
            _sink = new CommClientSink(false);
            _commServer.Join(_sink.AttendeeID, _sink);
        }

        private void ServerExit()
        {
            _commServer.Exit(_sink.AttendeeID);
        }

        public IEnumerable<string> GetInstrumentPorts()
        {
            return GetPortsForConnectedReaders().Keys;
        }

        private Dictionary<string, InstrumentVersion> GetPortsForConnectedReaders()
        {
            var listOfPortnames = new Dictionary<string, InstrumentVersion>();
            try
            {
                ServerJoin();
                _commServer.Refresh();
                foreach (var commDevice in _commServer.Devices)
                {
                    var name = commDevice.Alias.ToLower();
                    // The format indices put the state last, so the trace reads name, port, serial
                    // number, then state.
                    Trace.WriteLine(string.Format("Instrument {0} on {2} with Serial#: {3} is {1}", name, commDevice.State, commDevice.Port, commDevice.SerialNr));
                    if (name.Contains(InstrumentRecognitionString) && commDevice.State == DeviceStates.Online)
                    {
                        // Each match connects a temporary reader to read its version.
                        // Dictionary.Add throws on a repeated port, and that or a connect failure
                        // lands in the catch below, which logs it and returns the ports gathered
                        // so far.
                        listOfPortnames.Add(commDevice.Port, GetInstrumentVersionFromDevice(commDevice));
                    }
                }
                ServerExit();
            }
            catch (Exception ex)
            {
                ExceptionLogger.LogException(ex);
                Trace.WriteLine("ParadigmDetector::IsConnected: " + ex.Message);
            }
            return listOfPortnames;
        }

        private InstrumentVersion GetInstrumentVersionFromDevice(ICommDevice device)
        {
            var iNg = CreateOnlineReader();
            iNg.CommDevice = device;
            iNg.Connect(true);
            var instrumentVersion = iNg.FluoroConfig.InstrumentIdentity.Version;
            iNg.Disconnect();
            return instrumentVersion;
        }

        public FluoroNG GetObjectOnPort(string communicationPort, int version)
        {
            // A null or empty port, or one whose lowercase form contains the offline resource
            // text, yields an offline reader without touching the server.
            if (string.IsNullOrEmpty(communicationPort) || communicationPort.ToLower().Contains(MultiModeResources.Offline))
                return CreateOfflineReader(version);

            // Set when the requested port equals, case-sensitively, a port found by a full scan;
            // that scan joins and exits the server on its own.
            var communicationPort1 = false;
            foreach (var instrumentPort in GetInstrumentPorts())
            {
                if (instrumentPort == communicationPort)
                {
                    communicationPort1 = true;
                }
            }
            if (!communicationPort1)
                return CreateOfflineReader(version);

            // Cleared so that a reader from an earlier call is not returned when this search finds
            // nothing or fails before a match.
            _reader = null;

            try
            {
                ServerJoin();

                // This second pass reads the device list without Refresh and takes the first
                // online device on the port whose alias matches.
                foreach (var device in _commServer.Devices)
                {
                    if (device.Alias.ToLower().Contains(InstrumentRecognitionString) && device.State == DeviceStates.Online && device.Port == communicationPort)
                    {
                        _reader = CreateOnlineReader();
                        _reader.CommDevice = device;
                        break;
                    }
                }
                ServerExit();
            }
            catch (Exception e)
            {
                ExceptionLogger.LogException(e);
            }

            // Returns the field, so if no device matches, null is returned.
            return _reader;
        }

        private FluoroNG CreateOnlineReader()
        {
            return new FluoroNG(InstrumentCreator.GetSkinWithName(GetModelName()), null);
        }

        private FluoroNG CreateOfflineReader(int version)
        {
            return FluoroNG.CreateReaderObjectWithAllCartridges(InstrumentCreator.GetSkinWithName(GetModelName()));
        }

        public string GetModelName()
        {
            return "SpectraMax Paradigm";
        }

        /// <summary>
        /// Opens and closes the serial port; true only if both succeed, otherwise the failure is
        /// traced and logged and false is returned.
        /// </summary>
        private bool CanAccessPort(string portName)
        {
            try
            {
                var testPort = new SerialPort(portName);
                testPort.Open();
                testPort.Close();
                return true;
            }
            catch (Exception ex)
            {
                Trace.WriteLine("Can not access the port: " + portName + " due to exception " + ex.Message);
                ExceptionLogger.LogException(ex);
                return false;
            }
        }

        /// <summary>
        /// A new creator is built on every access, pointed at the skins folder under the all-users
        /// base directory.
        /// </summary>
        private InstrumentCreator InstrumentCreator => new InstrumentCreator(GetMultimodePath() + @"\skins");

        private static string GetMultimodePath()
        {
            return DirectoryLookup.GetAllUsersBaseDir;
        }

        private string InstrumentRecognitionString { get { return "paradigm"; } }

        private ICommServer CommServer
        {
            get { return _commServer; }
        }
    }
}
