/*
 * Runs the imaging client and server end to end inside one process. A fake engine stands behind
 * the server, and an in-process link replaces the network transport, so client commands go
 * straight to the server's dispatch and server events come back as client events. The server is
 * either found through the plug-in framework or created directly, is started with the fake engine
 * through OnOwnThread, and is shut down in finally. The tests check how engine codes map to client
 * command states and how images and errors travel back. They also check that both plug-ins are
 * singletons and that the server refuses commands it cannot dispatch.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading;
using GALRARIX.AutomationClient;
using GALRARIX.AutomationInterface;
using GALRARIX.AutomationServer;
using GALRARIX.AutomationUtility;
using GALRARIX.CommonComponents.ErrorHandling;
using GALRARIX.ImageProcessingClient;
using GALRARIX.ImageProcessingExtensions;
using GALRARIX.ImageProcessingServer;
using GALRARIX.ImagingDeviceInterface;
using GALRARIX.ImagingSystemInterface;
using GALRARIX.PluginsFrameworkManager;
using Xunit;

namespace Program.Tests
{
    public class ImageProcessingClientServerTests
    {
        // A component whose errors nobody registers.
        [RegisteredErrorCode(ComponentID = "TestCamera")]
        private enum CameraErrors
        {
            /// <summary>
            /// Only the attribute's component id and this value appear in the expected error text,
            /// as "(TestCamera 5)".
            /// </summary>
            Overheated = 5
        }

        /// <summary>
        /// It counts Initialize calls and answers experiment lookups against one fixed name. Its
        /// status query returns a settable code, so a test can make the server see a failure.
        /// </summary>
        private class Engine : IRemoteImageEngine
        {
            public event ExperimentDatasetNotificationEvent ExperimentDatasetCreated;
            public event ExperimentCompeletedEvent ExperimentDone;
            public event RemoteNotificationEvent CommandDone;
            public event RemoteErrorNotificationEvent ErrorNotification;
            public event ImageResultNotification ImageNotificaton;

            /// <summary>
            /// Incremented by each Initialize that reaches the engine; tests use it to prove a
            /// command got through, or did not.
            /// </summary>
            public int Initialized;
            public string ExistingExperiment = "Plate 1";
            public RejectionCode StatusResult = RejectionCode.Success;

            /// <summary>
            /// The event is invoked directly, so a listener must already be attached; tests raise
            /// it only after StartAutomationServer has received this engine.
            /// </summary>
            public void RaiseImage(ProcessImageParams imageParams)
            {
                ImageNotificaton(new ImageResultArgs(imageParams));
            }

            public void RaiseError(IComponentError error)
            {
                ErrorNotification(new RemoteErrorNotificationArgs(error));
            }

            public void Error(IComponentError error) { }
            public RejectionCode Initialize() { Initialized++; return RejectionCode.Success; }
            /// <summary>
            /// Returns a rejection code so the client's mapping to
            /// ImagingCommandState.InstrumentNotReady can be checked.
            /// </summary>
            public RejectionCode StopExperiment() { return RejectionCode.InstrumentNotReady; }
            public RejectionCode CreateExperiment(CreateExperimentParams p, out NewExperimentParams o) { o = null; return RejectionCode.Success; }
            public RejectionCode ProcessDataset(ProcessDatasetParams p) { return RejectionCode.Success; }

            public RejectionCode ExperimentExists(NewExperimentParams p, out ExperimentExistsParams o)
            {
                // Existence is an exact, case-sensitive string comparison with ExistingExperiment.
                o = new ExperimentExistsParams { _experimentsExists = p.ExperimentName == ExistingExperiment };
                return RejectionCode.Success;
            }

            /// <summary>
            /// StatusResult lets a test turn this query into a failure, which the server then
            /// reports as -1 from DoCommand.
            /// </summary>
            public RejectionCode GetInstrumentStatus(ref ImagingSystemStatus s) { s.Info = "Ready"; return StatusResult; }
            public RejectionCode GetInstrumentInfo(ref ImagingSystemInfo s) { s.ApplicationName = "Engine"; return RejectionCode.Success; }
            // A code the client does not know.
            public RejectionCode RequestImages(RequestImageParams p) { return (RejectionCode)(-42); }
            public RejectionCode RequestDatasetImages(ProcessDatasetParams p) { return RejectionCode.Success; }
            public void DeviceConnected(bool connected) { }
        }

        // Mono's WCF drops the known types that both ends add to their operations, so no imaging
        // command crosses its net.tcp channel: this link stands for the automation transport and
        // hands the client's calls to the server's dispatch and the server's events back.
        private class InProcessLink : IClientCommunication
        {
            private readonly IServerNotifications _server;

            /// <summary>
            /// Each link attaches its own handlers to the server's events, so every link made for
            /// the same server adds another set of forwarders; the response and request lambdas
            /// return 0 because those server delegates return an int.
            /// </summary>
            public InProcessLink(IServerNotifications server)
            {
                _server = server;
                _server.EventCommandResponse += args => { EventClientNotificationServerCommandResponse(this, new CommandResponseEventArgs(args.Response)); return 0; };
                _server.EventServerRequest += args => { EventServerRequest(this, new CommandEventArgs(args.Command)); return 0; };
                _server.EventError += args => EventServerError(this, new ErrorInfoEventArgs(args.Error));
            }

            public event EventHandler<ErrorInfoEventArgs> EventServerError;
            public event EventHandler<CommandResponseEventArgs> EventClientNotificationServerCommandResponse;
            public event EventHandler<CommandEventArgs> EventServerRequest;
            /// <summary>
            /// Nothing in this link raises EventServerNotification.
            /// </summary>
            public event EventHandler<NotificationInfoEventArgs> EventServerNotification;

            /// <summary>
            /// Each client call maps one to one onto the server's own entry point with no
            /// serialization, so both sides see the same objects.
            /// </summary>
            public bool CreateConnectionToServer() { return _server.DoConnect(); }
            public int ExecuteCommand(AutomationCommand command) { return _server.DoCommand(command); }
            public int ExecuteCommandWithResponse(AutomationCommand command, out CommandOutParams outParams) { return _server.DoCommandWithResponse(command, out outParams); }
            public void CloseConnection() { _server.ClientDisconnected(); }
        }

        private class InProcessAccessor : ICommunicationClientAccessor
        {
            private readonly IServerNotifications _server;
            public InProcessAccessor(IServerNotifications server) { _server = server; }

            /// <summary>
            /// The settings and dependency path are ignored, so the host and port given to
            /// ConnectToInstrument never choose the server. Each call returns a fresh link to the
            /// one server held here.
            /// </summary>
            public IClientCommunication CreateAutomationClient(IConnectionSettings settings, string dependancyPath)
            {
                return new InProcessLink(_server);
            }
        }

        /// <summary>
        /// CodeBase is a URI, so its LocalPath gives the test assembly's file path; the plug-in
        /// dlls are loaded from that folder.
        /// </summary>
        private static readonly string BinFolder = Path.GetDirectoryName(new Uri(typeof(ImageProcessingClientServerTests).Assembly.CodeBase).LocalPath);

        // The plug-in framework finds the server by its category, as the imaging program does.
        private static ImageProcessingServer LoadServer()
        {
            // Single fails the test unless exactly one plug-in of this category is found in that
            // dll; the instance is cast to the concrete type for the server-side calls the tests
            // make.
            var factory = PluginManagerFactory.OfType<IImageProcessingServer>()
                .LoadPlugins("ImageProcessingDevice", BinFolder, "GALRARIX.ImageProcessingServer.dll").Single();
            return (ImageProcessingServer)factory.CreatePluginInstance();
        }

        [Fact]
        public void BothPluginsAreFoundByTheirCategoriesAndAreSingletons()
        {
            var clients = PluginManagerFactory.OfType<IImagingConnection>()
                .LoadPlugins("GoldenEyeImagingSystem", BinFolder, "GALRARIX.ImageProcessingClient.dll").ToList();
            Assert.Single(clients);
            // The instance the plug-in factory creates is the same object the activator returns,
            // so both routes share one connection object.
            Assert.Same(clients[0].CreatePluginInstance(), ImagingServiceActivator.GetImagingDevice());

            Assert.Same(LoadServer(), ImagingDeviceActivator.GetImagingDevice());
        }

        [Fact]
        public void ClientCommandsReachTheEngineThroughTheServerAndComeBackAsStates()
        {
            var engine = new Engine();
            var server = LoadServer();
            // FreePort only supplies an unused port number; with the in-process accessor no client
            // actually connects to it.
            AutomationServerClientTests.OnOwnThread(() => Assert.True(server.StartAutomationServer("127.0.0.1", AutomationServerClientTests.FreePort(), engine)));
            try
            {
                var system = new ImageProcessingClient(new InProcessAccessor(server)).ConnectToInstrument("127.0.0.1", AutomationServerClientTests.FreePort());
                Assert.NotNull(system);

                // Accepted means the server dispatched the command and the engine returned
                // Success, and the counter shows it ran exactly once.
                Assert.Equal(ImagingCommandState.Accepted, system.Initialize());
                Assert.Equal(1, engine.Initialized);

                // The info comes back as a command response event that the waiting call picks up.
                Assert.Equal("Engine", system.GetInstrumentInfo().ApplicationName);

                var processing = system.GetImageProcessing();
                // InstrumentNotReady passes through as the matching state, while the engine's
                // unknown code -42 becomes FailedUnknown.
                Assert.Equal(ImagingCommandState.InstrumentNotReady, processing.StopExperiment());
                Assert.Equal(ImagingCommandState.FailedUnknown, processing.RequestImages(new RequestImageParams()));

                bool exists;
                // Experiment lookup is reached through IImageDisplay, so the processing object is
                // cast to it.
                var display = (IImageDisplay)processing;
                Assert.Equal(ImagingCommandState.Accepted, display.DoesExperimentExist(new NewExperimentParams { ExperimentName = "Plate 1" }, out exists));
                Assert.True(exists);
                display.DoesExperimentExist(new NewExperimentParams { ExperimentName = "Plate 2" }, out exists);
                Assert.False(exists);

                // Images the engine announces reach the client as an experiment request.
                var imageParams = new ProcessImageParams(new byte[] { 1, 2 }, null, null);
                ProcessImageParams received = null;
                var arrived = new ManualResetEvent(false);
                processing.ImageResults += (sender, args) => { received = args.ImageParams; arrived.Set(); };
                engine.RaiseImage(imageParams);
                // The wait caps the test at ten seconds if the image never arrives.
                Assert.True(arrived.WaitOne(10000));
                // Assert.Same holds because the in-process link passes the reference on without
                // copying.
                Assert.Same(imageParams, received);

                system.Disconnect();
            }
            finally
            {
                server.Shutdown();
            }
        }

        [Fact]
        public void ImagesReachEveryListenerOfTheClientAndOfTheSystem()
        {
            var engine = new Engine();
            var server = new ImageProcessingServer();
            AutomationServerClientTests.OnOwnThread(() => Assert.True(server.StartAutomationServer("127.0.0.1", AutomationServerClientTests.FreePort(), engine)));
            try
            {
                // The client is kept in a variable so its experiment request event can be counted
                // beside the system's listeners.
                var client = new ImageProcessingClient(new InProcessAccessor(server));
                var system = client.ConnectToInstrument("127.0.0.1", AutomationServerClientTests.FreePort());
                var processing = system.GetImageProcessing();

                // The system listens to the client, beside one listener of its own; the system's
                // own images have two listeners.
                var arrived = new CountdownEvent(3);
                client.EventExperimentRequest += (sender, args) => arrived.Signal();
                processing.ImageResults += (sender, args) => arrived.Signal();
                processing.ImageResults += (sender, args) => arrived.Signal();
                engine.RaiseImage(new ProcessImageParams(new byte[] { 1 }, null, null));
                // Wait succeeds only after all three signals, so a listener that misses the image
                // makes the test fail after ten seconds.
                Assert.True(arrived.Wait(10000));

                system.Disconnect();
            }
            finally
            {
                server.Shutdown();
            }
        }

        [Fact]
        public void ARefusedConnectionIsThrownAsAnImagingException()
        {
            AutomationServerClientTests.OnOwnThread(() =>
            {
                // This uses the activator's default connection rather than the in-process
                // accessor, so a real connection is tried against a free port.
                var connection = ImagingServiceActivator.GetImagingDevice();
                Assert.ThrowsAny<ImagingExceptionBase>(() => connection.ConnectToInstrument("127.0.0.1", AutomationServerClientTests.FreePort()));
            });
        }

        [Fact]
        public void TheServerRejectsCommandsWithoutAnEngineOfAForeignTypeOrFailingInTheEngine()
        {
            var server = new ImageProcessingServer();
            // Before StartAutomationServer there is no engine, so even a valid command returns -1.
            Assert.Equal(-1, server.DoCommand(new ImageClientCommand(ImageProcessingCommandType.Initialize)));

            var engine = new Engine { StatusResult = RejectionCode.InstrumentNotReady };
            AutomationServerClientTests.OnOwnThread(() => Assert.True(server.StartAutomationServer("127.0.0.1", AutomationServerClientTests.FreePort(), engine)));
            try
            {
                // A plain AutomationCommand is not an imaging command, and GetSystemStatus fails
                // because the engine's StatusResult is InstrumentNotReady; both return -1.
                Assert.Equal(-1, server.DoCommand(new AutomationCommand()));
                Assert.Equal(-1, server.DoCommand(new GetSystemStatus()));
                // Zero confirms that the Initialize sent before start never reached the engine.
                Assert.Equal(0, engine.Initialized);

                // Only experiment creation and lookup answer with out parameters.
                CommandOutParams outParams;
                Assert.Equal(-1, server.DoCommandWithResponse(new ImageClientCommand(ImageProcessingCommandType.Initialize), out outParams));
                Assert.Null(outParams);
                // "Plate 1" matches the engine's ExistingExperiment, so the returned
                // ExperimentExistsReturn reports true.
                Assert.Equal(0, server.DoCommandWithResponse(new DoesExperimentExistCommand(new NewExperimentParams { ExperimentName = "Plate 1" }), out outParams));
                Assert.True(((ExperimentExistsReturn)outParams).CommandParams._experimentsExists);
            }
            finally
            {
                server.Shutdown();
            }
        }

        [Fact]
        public void EngineErrorsReachClientsAsFormattedText()
        {
            using (var errorFolder = new LicensingHASPWrapperTests.TemporaryErrorFolder("ImageProcessingServerTests_"))
            {
                var server = new ImageProcessingServer();
                var engine = new Engine();
                try
                {
                    // The server assembly's error codes and the .errxml files in the temporary
                    // folder are registered before the engine raises anything, so both errors are
                    // formatted against them.
                    typeof(ImageProcessingServer).Assembly.RegisterAssemblyErrors(true);
                    ErrorManager.RegisterErrorsInFolder(errorFolder.Folder, "*.errxml");
                    AutomationServerClientTests.OnOwnThread(() => Assert.True(server.StartAutomationServer("127.0.0.1", AutomationServerClientTests.FreePort(), engine)));

                    var texts = new List<string>();
                    var arrived = new AutoResetEvent(false);
                    // The handler may run on another thread, so the list is locked. AutoResetEvent
                    // clears itself after each wait, so the second WaitOne waits for the second
                    // error.
                    server.EventError += args => { lock (texts) texts.Add(args.Error.ErrorMsg); arrived.Set(); };

                    // A registered error fills its text with the arguments; an error of an unknown
                    // component gets the generic text.
                    engine.RaiseError(new ComponentError(GALRARIX.ImageProcessingServer.AssemblyErrorCodes.CommunicationErrorDesc, new object[] { "cable unplugged" }));
                    Assert.True(arrived.WaitOne(10000));
                    engine.RaiseError(new ComponentError(CameraErrors.Overheated));
                    Assert.True(arrived.WaitOne(10000));

                    // Each text is the message followed by the component id and numeric code in
                    // parentheses.
                    Assert.Equal("Communication error occurred. Description: cable unplugged (ImageProcessingServer -3)", texts[0]);
                    Assert.Equal("Unhandled error. (TestCamera 5)", texts[1]);
                }
                finally
                {
                    server.Shutdown();
                }
            }
        }
    }
}
