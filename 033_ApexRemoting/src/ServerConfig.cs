/*
 * Picks how a client reaches the communication server and returns an ICommServer. It reads a
 * remoting XML config. If the wellknown url names this machine and the Windows service is either
 * not running or has an executable below major version 2, an in-process server is started and
 * returned instead; any failure in these checks also leads there. Otherwise the channel element
 * chooses between a freshly registered IPC channel and TCP set up from the file, and a proxy is
 * created for the url. Static helpers start and stop the service, and hash and compare streams.
 */
using System;
using System.Diagnostics;
using System.IO;
using System.Runtime.InteropServices;
using System.Security.Cryptography;
using System.ServiceProcess;
using System.Xml;
using static Nordanix.ResourceReader.Resources;
using Nordanix.Utilities;
using Microsoft.Win32;

namespace Apex.Remoting  
{
    [ComVisible(false)]
    public class ServerConfig
    {
        #region Public methods
        /// <summary>
        /// Overload for callers that don't need to know whether the server is local.
        /// </summary>
        public static ICommServer ConfigureAndConnectToServer(string config)
        {
            bool localHost;
            return ConfigureAndConnectToServer(config, out localHost);
        }

        /// <summary>
        /// localHost is true for the in-process server; in the out-of-process case it says whether
        /// the url names this machine.
        /// </summary>
        public static ICommServer ConfigureAndConnectToServer(string config, out bool localHost)
        {
            if (UseInProcessServer(config))
            {
                localHost = true;
                InProcessServerStub.StartService();
                return InProcessServerStub.ServerInstance;
            }
            return ConfigureAndConnectToOutOfProcessServer(config, out localHost);
        }

        /// <summary>
        /// A url naming another machine goes out of process; an unreadable config, a malformed url
        /// or a missing service falls back to in-process.
        /// </summary>
        private static bool UseInProcessServer(string config)
        {
            try
            {
                var isLocalServer = IsLocalServer(config, out string objectUrl);
                if (!isLocalServer)
                {
                    return false;
                }

                return !IsServerRunning || !IsServerCompatible;
            }
            catch (Exception)
            {
                return true;
            }
        }

        private static bool IsLocalServer(string config, out string objectUrl)
        {
            var xmldoc = new XmlDocument();
            xmldoc.Load(config);

            // These lookups sit outside the try, so a missing element or attribute raises its own
            // exception instead of the ArgumentException below.
            var attr = xmldoc.DocumentElement.SelectSingleNode("//wellknown").Attributes;
            objectUrl = attr["url"].Value;
            try
            {
                // A url with no port after the host makes IndexOf return -1 and len negative;
                // Substring then throws, and that is reported as ArgumentException.
                var start = objectUrl.IndexOf("://") + 3;
                var len = objectUrl.IndexOf(":", start) - start;
                var serverName = objectUrl.Substring(start, len);
                // Both comparisons ignore case, so "LOCALHOST" or the machine name in any casing
                // counts as local.
                if (Environment.MachineName.Equals(serverName, StringComparison.CurrentCultureIgnoreCase) ||
                    serverName.Equals("localhost", StringComparison.CurrentCultureIgnoreCase))
                {
                    return true;
                }

               return false;
            }
            catch (Exception)
            {
                throw new ArgumentException(Text.GetText("ServerConfig_ObjectURLinCorrectformat"));
            }
        }

        /// <summary>
        /// The config is loaded twice: first inside IsLocalServer to get the url and localHost,
        /// then here to read the channel element.
        /// </summary>
        private static ICommServer ConfigureAndConnectToOutOfProcessServer(string config, out bool localHost)
        {
            // Parse config to find url
            localHost = IsLocalServer(config, out string objectUrl);

            // Connection needs setup
            var xmldoc = new XmlDocument();
            xmldoc.Load(config);

            var attr = xmldoc.DocumentElement.SelectSingleNode("//channel").Attributes;
            var reference = attr["ref"].Value;

            // Removes one existing IPC channel before registering a new one, so repeated connects
            // don't pile up IPC channels.
            if (reference.ToLower() == "ipc")
            {
                UnregisterIPCChannel();
                RegisterIPCChannel();
            }
            else
            {
                // The file is applied only when no channel named "tcp" exists, because registering
                // the same channel name twice throws.
                UnregisterIPCChannel();
                if (System.Runtime.Remoting.Channels.ChannelServices.GetChannel("tcp") == null)
                {
                    Trace.WriteLine("Registering TCP");
                    System.Runtime.Remoting.RemotingConfiguration.Configure(config, true);
                }
            }

            // Activator.GetObject only builds a proxy and does not contact the server, so
            // connection errors appear on the first call made through it.
            return (ICommServer)Activator.GetObject(typeof(ICommServer), objectUrl);
        }


        /// <summary>
        /// A new GUID serves as both port name and channel name, so each registration gets unique
        /// names. TypeFilterLevel.Full lets this channel deserialize any serializable type,
        /// including objects passed by reference. "authorizedGroup" limits which accounts may
        /// connect, and true asks for a secured channel.
        /// </summary>
        private static void RegisterIPCChannel()
        {
            Trace.WriteLine("Registering IPC");

            var binaryProvider = new System.Runtime.Remoting.Channels.BinaryServerFormatterSinkProvider
            {
                TypeFilterLevel = System.Runtime.Serialization.Formatters.TypeFilterLevel.Full
            };

            System.Collections.IDictionary props = new System.Collections.Hashtable();
            var portName = Guid.NewGuid().ToString();
            ((System.Collections.Hashtable)props)["portName"] = portName;
            ((System.Collections.Hashtable)props)["name"] = portName;
            ((System.Collections.Hashtable)props)["authorizedGroup"] = "SYSTEM";

            var ipcChannel = new System.Runtime.Remoting.Channels.Ipc.IpcChannel(props, null, binaryProvider);
            System.Runtime.Remoting.Channels.ChannelServices.RegisterChannel(ipcChannel, true);
        }


        /// <summary>
        /// Removes only the first IPC channel it finds and returns true. Errors are traced and end
        /// in false.
        /// </summary>
        private static bool UnregisterIPCChannel()
        {
            // No channel, cannot unregister anything
            if (System.Runtime.Remoting.Channels.ChannelServices.RegisteredChannels.Length == 0)
            {
                return false;
            }

            try
            {
                foreach (var chn in System.Runtime.Remoting.Channels.ChannelServices.RegisteredChannels)
                {
                    if (chn is System.Runtime.Remoting.Channels.Ipc.IpcChannel)
                    {
                        System.Runtime.Remoting.Channels.ChannelServices.UnregisterChannel(chn);
                        return true;
                    }
                }
            }
            catch (Exception exception)
            {
                Trace.WriteLine("Unregistering IPC-Channel Error: " + exception.Message);
            }

            return false; // no IPC registered
        }

        private static bool CheckIfAnyIPCRegistered()
        {
            // No channel registered at all
            if (System.Runtime.Remoting.Channels.ChannelServices.RegisteredChannels.Length == 0)
            {
                return false;
            }

            foreach (var chn in System.Runtime.Remoting.Channels.ChannelServices.RegisteredChannels)
            {
                if (chn is System.Runtime.Remoting.Channels.Ipc.IpcChannel)
                {
                    return true;
                }
            }

            return false; // no IPC registered
        }

        
        /// <summary>
        /// Reading Status throws InvalidOperationException when the service isn't installed;
        /// UseInProcessServer turns that into the in-process fallback.
        /// </summary>
        public static bool IsServerRunning
        {
            get
            {
                var serviceController = new ServiceController("CommSrvService");

                if (serviceController.Status != ServiceControllerStatus.Running)
                {
                    //. server not running
                    return false;
                }
                return true;
            }
        }
        
        /// <summary>
        /// Looks under the 32-bit Program Files folder on 64-bit Windows and requires file major
        /// version 2 or higher. A missing file or any other error counts as incompatible.
        /// </summary>
        public static bool IsServerCompatible
        {
            get
            {
                try
                {
                    var winFolder = Environment.GetFolderPath(Environment.Is64BitOperatingSystem ? Environment.SpecialFolder.ProgramFilesX86 : Environment.SpecialFolder.ProgramFiles);
                    var versionInfo = FileVersionInfo.GetVersionInfo(winFolder + "\\Example Instruments\\Multimode Communication Services\\commsrv.exe");
                    return versionInfo.FileMajorPart >= 2;
                }
                catch
                {
                    return false;
                }
            }
        }
        
        public static void StartServer()
        {
                StartServerService();
        }

        /// <summary>
        /// Only a Stopped service is started. WaitForStatus has no timeout, so it blocks until
        /// Running. Start failures are written to the console and swallowed.
        /// </summary>
        private static void StartServerService()
        {
            var serviceController = new ServiceController("CommSrvService");

            // only start the service when it is stopped
            if (serviceController.Status == ServiceControllerStatus.Stopped)
            {
                try
                {
                    serviceController.Start();
                    serviceController.WaitForStatus(ServiceControllerStatus.Running);
                }
                catch (InvalidOperationException)
                {
                    Console.WriteLine("Could not start the service.");
                }
            }

        }

        private static string GetPathAndName()
        {
            var executableName = string.Empty;
            var registry = new RegistryTool {Root = RegistryHive.LocalMachine};
            try
            {
                executableName = registry.GetString("CommServer", "FileName", "commsrv.exe");
            }
            catch
            {
                executableName = "commsrv.exe";
            }
            registry.Close();
            return executableName;
        }

        public static void StopServer()
        {
            StopServerService();
        }

        /// <summary>
        /// Stop is requested only from Running and returns without waiting for the service to stop.
        /// </summary>
        private static void StopServerService()
        {
            var serviceController = new ServiceController("CommSrvService");

            if (serviceController.Status.Equals(ServiceControllerStatus.Running))
            {
                serviceController.Stop();
            }
        }
        #endregion

        /// <summary>
        /// Rewinds to position 0, so the stream must be seekable; the result is a 16-byte MD5 hash
        /// of the whole stream.
        /// </summary>
        public static byte[] CalculateCertificate(Stream str)
        {
            str.Position = 0;
            var md5 = new MD5CryptoServiceProvider();
            var hash = md5.ComputeHash(str);
            return hash;

        }

        /// <summary>
        /// Compares byte by byte and returns false at the first difference. Arrays of different
        /// lengths are unequal, and two empty arrays are equal.
        /// </summary>
        public static bool AreCertificatesSame(byte[] h1, byte[] h2)
        {
            if (h1.Length != h2.Length)
            {
                return false;
            }

            for (var i = 0; i < h1.Length; i++)
            {
                if (h1[i] != h2[i])
                {
                    return false;
                }
            }
            return true;
        }

        public static ICommAttendee Logger;
    }
}
