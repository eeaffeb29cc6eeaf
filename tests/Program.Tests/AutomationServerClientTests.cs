/*
 * Starts a real automation server and client that talk net.tcp over loopback on a free port. The
 * tests check that commands, their results and server notifications cross between them, and that a
 * bad start or an absent server surfaces as an error. RunWithServerAndClient builds the server
 * around a RecordingServer, then builds the client on the same port, runs the test body and shuts
 * the server down even on failure. Each test runs through OnOwnThread, which carries any failure
 * back to the xUnit thread.
 */
using System;
using System.Collections.Generic;
using System.Net;
using System.Net.Sockets;
using System.Runtime.ExceptionServices;
using System.ServiceModel;
using System.ServiceModel.Channels;
using System.Threading;
using GALRARIX.AutomationClient;
using GALRARIX.AutomationInterface;
using GALRARIX.AutomationServer;
using GALRARIX.AutomationUtility;
using GALRARIX.CommonComponents.ErrorHandling;
using GALRARIX.ImageProcessingExtensions;
using Xunit;

namespace Program.Tests
{
    public class AutomationServerClientTests
    {
        /// <summary>
        /// Server-side notification sink. DoCommand and DoCommandWithResponse record the command
        /// and answer 7 and 8, distinct values that let the client tests see which path answered.
        /// </summary>
        private class RecordingServer : IServerNotifications
        {
            public readonly List<AutomationCommand> Commands = new List<AutomationCommand>();

            public event CommandResponseDelegate EventCommandResponse;
            public event ConnectionDelegate EventDisconnected;
            public event ServerRequestDelegate EventServerRequest;
            public event ServiceErrorDelegate EventError;
            public event ServiceNotificationDelegate EventNotification;

            public void Notify(NotificationInfo notification)
            {
                // The event is raised without a null check, so Notify needs a handler already
                // attached to EventNotification.
                EventNotification(new ServiceNotificationArgs(notification));
            }

            public bool DoConnect() { return true; }
            public bool ClientDisconnected() { return true; }

            public int DoCommand(AutomationCommand command)
            {
                Commands.Add(command);
                return 7;
            }

            public int DoCommandWithResponse(AutomationCommand command, out CommandOutParams outParams)
            {
                Commands.Add(command);
                outParams = new CommandOutParams();
                return 8;
            }

            public void SetError(ErrorInfo error) { }
        }

        // Mono's NetTcpBinding has no ReliableSession object, so ConnectionSettings.GetBinding
        // throws there for TCP; these settings give a plain net.tcp binding instead.
        private class PlainTcpSettings : ConnectionSettings
        {
            public PlainTcpSettings(int port, Type serviceHost)
                : base(ConnectionProtocol.TCP, "127.0.0.1", port, "AutomationTest", typeof(IAutomationService), serviceHost)
            {
            }

            public override Binding GetBinding()
            {
                // SecurityMode.None asks for no credentials or certificates on either end, so
                // client and server only have to agree on address and port.
                return new NetTcpBinding(SecurityMode.None);
            }
        }

        internal static int FreePort()
        {
            // Port 0 lets the operating system pick a free port. The listener is stopped so the
            // server can bind the same number, which is known to be free only at the moment of the
            // check.
            var listener = new TcpListener(IPAddress.Loopback, 0);
            listener.Start();
            var port = ((IPEndPoint)listener.LocalEndpoint).Port;
            listener.Stop();
            return port;
        }

        // The imaging extension's types are the known types the program passes to both ends.
        private static readonly string KnownTypesPath = typeof(ImageClientCommand).Assembly.Location;

        // Mono's WCF leaves a finished TransactionScope behind on the calling thread, which later
        // database code on that thread would trip over: each test runs on a thread of its own.
        internal static void OnOwnThread(Action test)
        {
            // An exception thrown on the worker thread does not reach Join, so it is stored here
            // and rethrown afterwards.
            Exception failure = null;
            var thread = new Thread(() =>
            {
                try { test(); }
                catch (Exception e) { failure = e; }
            });
            thread.Start();
            thread.Join();
            // ExceptionDispatchInfo rethrows with the worker's original stack trace, so xUnit
            // reports the assertion that really failed.
            if (failure != null)
                ExceptionDispatchInfo.Capture(failure).Throw();
        }

        private static void WithServerAndClient(Action<RecordingServer, IClientCommunication> test)
        {
            OnOwnThread(() => RunWithServerAndClient(test));
        }

        private static void RunWithServerAndClient(Action<RecordingServer, IClientCommunication> test)
        {
            var port = FreePort();
            var notifications = new RecordingServer();
            ErrorInfo error;
            var server = AutomationServer.CreateAutomationServer(new PlainTcpSettings(port, typeof(AutomationService)), KnownTypesPath, out error, notifications);
            Assert.Null(error);
            try
            {
                // The client reuses the server's port and passes typeof(object) as the host type.
                var client = AutomationClientAccessor.CreateAutomationClient(new PlainTcpSettings(port, typeof(object)), KnownTypesPath);
                test(notifications, client);
                client.CloseConnection();
            }
            finally
            {
                // Shutdown sits in finally so the port is released even when the test body throws;
                // CloseConnection above is skipped in that case.
                server.Shutdown();
            }
        }

        [Fact]
        public void ClientCommandsReachTheServerOverNetTcpAndReturnItsResults()
        {
            WithServerAndClient((server, client) =>
            {
                // 7 can only come from RecordingServer.DoCommand, so it proves the call crossed
                // the wire and the result came back.
                Assert.Equal(7, client.ExecuteCommand(new AutomationCommand()));

                CommandOutParams outParams;
                Assert.Equal(8, client.ExecuteCommandWithResponse(new AutomationCommand(), out outParams));
                Assert.NotNull(outParams);
                // Each of the two calls left one command on the server.
                Assert.Equal(2, server.Commands.Count);
            });
        }

        [Fact]
        public void ServerNotificationsReachTheClientAsEvents()
        {
            WithServerAndClient((server, client) =>
            {
                string received = null;
                var arrived = new ManualResetEvent(false);
                client.EventServerNotification += (sender, args) =>
                {
                    received = args.Notification.ErrorMsg;
                    arrived.Set();
                };
                // The handler is attached before connecting, and the connection is made before the
                // server notifies.
                Assert.True(client.CreateConnectionToServer());

                server.Notify(new NotificationInfo { ErrorMsg = "Lamp warming up" });

                // The event arrives on another thread; WaitOne gives it ten seconds and returns
                // false on timeout.
                Assert.True(arrived.WaitOne(10000));
                Assert.Equal("Lamp warming up", received);
            });
        }

        [Fact]
        public void FailedStartAndMissingServerAreReportedAsErrors()
        {
            OnOwnThread(FailedStartAndMissingServer);
        }

        private static void FailedStartAndMissingServer()
        {
            ErrorInfo error;
            // Null settings yield no server and an error message through the out parameter, rather
            // than an exception.
            Assert.Null(AutomationServer.CreateAutomationServer(null, KnownTypesPath, out error, new RecordingServer()));
            Assert.Equal("Parameter settings is invalid", error.ErrorMsg);

            // A freshly checked free port has no listener, so the connection is refused when the
            // first command is sent.
            var client = AutomationClientAccessor.CreateAutomationClient(new PlainTcpSettings(FreePort(), typeof(object)), KnownTypesPath);
            var exception = Assert.Throws<ComponentException>(() => client.ExecuteCommand(new AutomationCommand()));
            // .NET reports the refused connection as EndpointNotFoundException (CommunicationError),
            // Mono as a bare SocketException (Unknown).
            Assert.Contains((GALRARIX.AutomationClient.AssemblyErrorCodes)exception.GetLastError().ErrorID,
                new[] { GALRARIX.AutomationClient.AssemblyErrorCodes.CommunicationError, GALRARIX.AutomationClient.AssemblyErrorCodes.Unknown });
            // The underlying exception is kept on the error info, whichever code it was mapped to.
            Assert.NotNull(exception.GetLastError().ErrorException);
        }
    }
}
