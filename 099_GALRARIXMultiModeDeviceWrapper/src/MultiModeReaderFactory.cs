/*
 * Creates reader objects and lists connected readers through a communication server. A static
 * table maps each reader type string to an instantiator, and the static constructor also sets the
 * version subfolder used for directory lookup. Each server query joins the server with a new
 * client sink, refreshes and reads the device list, then exits and releases the sink; the sink is
 * held in mSink between those steps. A reader requested without a port is built without a comm
 * device.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Globalization;
using System.IO;
using System.Linq;
using Nordanix.ResourceReader;
using Apex.Remoting;
using SoftMaxPro.Readers;

namespace GALRARIX.MultiModeDeviceWrapper
{
    public sealed class MultiModeReaderFactory : IMultiModeReaderFactory
    {
        /// <summary>
        /// Filled once per AppDomain; an unknown reader type makes the dictionary indexer throw
        /// KeyNotFoundException.
        /// </summary>
        private static Dictionary<string, IMultiModeReaderInstantiator> Instantiators;
        private readonly ICommServer mCommServer;
        //To be instantiated upon usage
        private CommClientSink mSink;

        static MultiModeReaderFactory()
        {
            //This is just loaded once - static var is per AppDomain.
            DirectoryLookup.VersionSubFolder = global::SoftMaxPro.Readers.Utilities.GetApplicationSubFolder();
            Instantiators = new Dictionary<string, IMultiModeReaderInstantiator>
                                {
                                    {EmaxPlusWrapper.ReaderType, new EmaxPlusInstatiator()}
                                };
        }

        private MultiModeReaderFactory(ICommServer commServer)
        {
            mCommServer = commServer;
        }

        internal static ICommServer DefaultCommServerConnection
        {
            get
            {
                bool isExe;
                // Connects using a client config file under the all-users base directory; the out
                // flag is not used.
                return ServerConfig.ConfigureAndConnectToServer(Path.Combine(GetMultimodePath(), @"templates\Client.exe.config"), out isExe);
            }
        }

        public IEnumerable<IMultiModeReaderIdentity> ConnectedReaders
        {
            get
            {
                var list = new List<IMultiModeReaderIdentity>();
                try
                {
                    ServerJoin();
                    mCommServer.Refresh();
                    foreach (var device in mCommServer.Devices)
                    {
                        Trace.WriteLine(string.Format(CultureInfo.InvariantCulture,
                                                      "Instrument {0} on {2} with Serial#: {3} is {1}",
                                                      device.Alias, device.State, device.Port, device.SerialNr));
                        //Filter out those that are NOT connected
                        if (device.State == DeviceStates.Online && !device.RawAccess)
                        {
                            // Only devices that are online and not in raw access are listed, and a
                            // failure is traced while whatever was collected so far is still
                            // returned instead of an exception.
                            list.Add(new MultiModeReaderIdentity(device));
                        }
                    }
                    ServerExit();
                }
                catch (Exception ex)
                {
                    Trace.WriteLine(Properties.Resources.MultiModeReaderFactoryGetConnectedReaders + ex.Message);
                }
                return list;
            }
        }

        public IMultiModeReader GenerateOnlineReader(string readerType, string port)
        {
            try
            {
                // A null or empty port skips the server and returns a reader without a comm
                // device, the same as GenerateOfflineReader.
                if (string.IsNullOrEmpty(port))
                {
                    return Instantiators[readerType].InstantiateReader(null);
                }
                ServerJoin();
                mCommServer.Refresh();
                var commDevice = GetCommDevice(readerType, port);
                // When no device matches the type, online state and port, the result is null, not
                // an exception.
                return commDevice != null ? Instantiators[readerType].InstantiateReader(commDevice) : null;
            }
            catch (Exception ex)
            {
                Trace.WriteLine(Properties.Resources.MultiModeReaderFactoryGenerateOnlineReader + ex.Message);
                throw;
            }
            finally
            {
                // This runs on every path, including the empty-port return, and ServerExit does
                // nothing when no sink is held.
                ServerExit();
            }
        }


        public IMultiModeReader GenerateOfflineReader(string readerType)
        {
            return Instantiators[readerType].InstantiateReader(null);
        }

        public static IMultiModeReaderFactory Generate()
        {
            return Generate(DefaultCommServerConnection);
        }

        public static IMultiModeReaderFactory Generate(ICommServer commServer)
        {
            return new MultiModeReaderFactory(commServer);
        }

        private ICommDevice GetCommDevice(string readerType, string port)
        {
            foreach (var device in mCommServer.Devices)
            {
                // The first device whose alias equals the reader type, that is online and that
                // sits on the given port is returned; the string comparisons are ordinal equality.
                if (device.Alias == readerType && device.State == DeviceStates.Online && device.Port == port)
                {
                    return device;
                }
            }
            return null;
        }

        private void ServerJoin()
        {
            // Each join uses a new sink, which replaces any earlier one held in mSink.
            mSink = new CommClientSink(false); 
            mCommServer.Join(mSink.AttendeeID, mSink);
        }

        private void ServerExit()
        {
            if (mSink == null)
            {
                return;
            }
            mCommServer.Exit(mSink.AttendeeID);
            // Clearing the sink makes a second ServerExit do nothing.
            mSink = null;
        }

        private static string GetMultimodePath()
        {
            return DirectoryLookup.GetAllUsersBaseDir;
        }
    }
}
