namespace BelleRo.SharedCode
{
    using System;
    using System.Collections.Generic;
    using System.Globalization;
    using System.Linq;
    using System.Runtime.Remoting;
    using System.Runtime.Remoting.Channels;
    using System.Runtime.Remoting.Channels.Ipc;
    using System.Runtime.Serialization.Formatters;
    using System.Security.AccessControl;
    using System.Security.Principal;
    using System.Windows;
    using System.Windows.Threading;

    /// <summary>
    /// A helper class used to forward command line arguments from newly started
    /// processes on to a first instance running process.
    /// </summary>
    internal static class CommandLineForwardingHelper
    {
        #region Constants

        /// <summary>
        /// The delimiter, the suffix and the service name together form the IPC address, so a first
        /// instance and a forwarding instance must use the same values or the connection fails.
        /// </summary>
        private const string _Delimiter = ":";
        private const string _ChannelNameSuffix = "CommandLineFowardingIpcChannel";
        private const string _RemoteServiceName = "CommandLineFowardingService";

        #endregion Constants

        #region Fields

        /// <summary>
        /// Set only in the first instance; it stays null in a process that only forwards, so
        /// Shutdown does nothing there.
        /// </summary>
        private static IpcServerChannel s_channel;

        #endregion Fields

        #region Methods

        /// <summary>
        /// Must run in the first instance before any second instance forwards, otherwise the
        /// connection in _ForwardCommandLine finds no channel.
        /// </summary>
        internal static void Initialize(string uniqueName, Action<IList<string>> processCommandLineAction)
        {
            // Channel has to be unique for first instance, so channel name will be uniqueName plus specific highly defined string.
            string fullChannelName = _GetChannelName(uniqueName);

            // The purpose of creating channels for remote services is to set up communication between an already running first instance
            // and any other instance that run.  The result is that remote services get created over this channel to pass data between
            // the processes.
            _CreateRemoteService(fullChannelName, processCommandLineAction);
        }

        /// <summary>
        /// The list includes the executable path as element zero, since it comes from
        /// Environment.GetCommandLineArgs.
        /// </summary>
        internal static void ForwardCommandLine(string uniqueName)
        {
            // Arguments won't change, so I can make this collection now.
            List<string> arguments = Environment.GetCommandLineArgs().ToList();

            // Channel has to be unique for first instance, so channel name will be uniqueName plus specific highly defined string.
            string fullChannelName = _GetChannelName(uniqueName);

            // The purpose of sending messages over channels for remote services is to set up communication between an already running first instance
            // and any other instance that run.  The result is that remote services get created over this channel to pass data between
            // the processes.
            _ForwardCommandLine(fullChannelName, arguments);
        }

        /// <summary>
        /// Safe to call more than once or without Initialize, because the field is nulled after
        /// unregistering.
        /// </summary>
        internal static void Shutdown()
        {
            // Shutdown complete, release unmanaged resources
            if (s_channel != null)
            {
                ChannelServices.UnregisterChannel(s_channel);
                s_channel = null;
            }
        }

        private static void _CreateRemoteService(string channelName, Action<IList<string>> forwardingAction)
        {
            var auth = new BinaryServerFormatterSinkProvider();
            // Low filter level limits which types the binary formatter will deserialize from
            // incoming calls; a list of strings needs nothing higher.
            auth.TypeFilterLevel = TypeFilterLevel.Low;

            var properties = new Dictionary<string, string>();
            properties["name"] = channelName;
            properties["portName"] = channelName;
            // Refuses another process that tries to open a pipe with the same port name.
            properties["exclusiveAddressUse"] = "true";

            // The security descriptor restricts who may open the pipe to the current user account.
            s_channel = new IpcServerChannel(properties, auth, _CreateCurrentUserSecurityDescriptor());

            ChannelServices.RegisterChannel(s_channel, true /*Security for channel*/);

            var forwardingService = new ForwardCommandLineRemoteService(forwardingAction);
            // The service is published as a singleton under _RemoteServiceName, which must match
            // the URI built in _ForwardCommandLine.
            RemotingServices.Marshal(forwardingService, _RemoteServiceName);
        }

        /// <summary>
        /// Forward the command line arguments of the current process to the original running process.
        /// </summary>
        private static void _ForwardCommandLine(string channelName, IList<string> args)
        {
            var clientChannel = new IpcClientChannel();

            // Registering a second client channel in the same process throws, so this is meant to
            // run once per process.
            ChannelServices.RegisterChannel(clientChannel, true /*Security for channel*/);

            var fullRemoteHandlerName = string.Format(CultureInfo.InvariantCulture, "ipc://{0}/{1}", channelName, _RemoteServiceName);

            // Connect only builds a proxy; a missing server shows up as a remoting exception on
            // the InvokeFirstInstance call, not as null here.
            var forwarder = RemotingServices.Connect(typeof(ForwardCommandLineRemoteService), fullRemoteHandlerName) as ForwardCommandLineRemoteService;
            if (forwarder != null)
            {
                forwarder.InvokeFirstInstance(args);
            }
        }

        /// <summary>
        /// Builds a DACL with a single allow entry for the current user; the access mask of -1
        /// grants every right.
        /// </summary>
        private static CommonSecurityDescriptor _CreateCurrentUserSecurityDescriptor()
        {
            // Only processes running as the same user may connect to the channel.
            SecurityIdentifier currentUser;
            using (var identity = WindowsIdentity.GetCurrent())
            {
                currentUser = identity.User;
            }

            // Capacity of 1 matches the one entry added below.
            var dacl = new DiscretionaryAcl(false, false, 1);
            dacl.AddAccess(AccessControlType.Allow, currentUser, -1, InheritanceFlags.None, PropagationFlags.None);

            return new CommonSecurityDescriptor(
                false,
                false,
                ControlFlags.DiscretionaryAclPresent | ControlFlags.GroupDefaulted | ControlFlags.OwnerDefaulted,
                null,
                null,
                null,
                dacl);
        }

        /// <summary>
        /// Example: "App" becomes "App:CommandLineFowardingIpcChannel".
        /// </summary>
        private static string _GetChannelName(string uniqueName)
        {
            // Mix the unique name of the running assembly (uniqueName)
            // with a string we use to ensure communication with a backend dispatcher.
            var channelName = uniqueName + _Delimiter + _ChannelNameSuffix;
            return channelName;
        }

        /// <summary>
        /// A remote service class that is available remotely. We register an instance in the first instance process, so that when a new instance
        /// is spawned, it can connect using Remoting to this instance and use it to forward the command line arguments.
        /// </summary>
        /// <remarks>
        /// Methods in this object can be called remotely over an IPC or HTTP channel. For our purpose we use
        /// a security-enabled IPC channel.
        /// </remarks>
        private class ForwardCommandLineRemoteService : MarshalByRefObject
        {
            #region Constructors

            internal ForwardCommandLineRemoteService(Action<IList<string>> processCommandLineAction)
            {
                _processCommandLineAction = processCommandLineAction;
            }

            #endregion Constructors

            #region Methods

            /// <summary>
            /// Runs on a remoting thread, so the work is queued to the WPF dispatcher; the caller
            /// returns before the action runs. Without a current Application the arguments are
            /// dropped.
            /// </summary>
            public void InvokeFirstInstance(IList<string> args)
            {
                if (Application.Current != null && _processCommandLineAction != null)
                {
                    Application.Current.Dispatcher.BeginInvoke(DispatcherPriority.Normal, _processCommandLineAction, args);
                }
            }

            /// <remarks>Each remote object gets a lifetime lease in .NEt.
            /// We need our remote object to live an arbitrary length, so we
            /// overide this to disable the timeout on the lease.
            /// </remarks>
            public override object InitializeLifetimeService()
            {
                // A null lease means the object is never collected by remoting, so it lives until
                // the channel is unregistered.
                return null;
            }

            #endregion Methods

            #region Fields

            private readonly Action<IList<string>> _processCommandLineAction;

            #endregion Fields
        }

        #endregion Methods
    }
}
