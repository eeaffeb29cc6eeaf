using System;
using System.IO;
using System.Threading.Tasks;
using GALRARIX.AutomationClient;
using GALRARIX.AutomationUtility;
using GALRARIX.ImageProcessingExtensions;
using GALRARIX.ImagingSystemInterface;
using AutomationCommand = GALRARIX.AutomationInterface.AutomationCommand;

namespace GALRARIX.ImageProcessingClient
{
    using GALRARIX.AutomationInterface;
    using GALRARIX.ImagingDeviceInterface;

    /// <summary>
    /// Representing a connection to an imaging instrument.
    /// </summary>
    /// <remarks>
    /// This is the abstract factory of <see cref="IImagingConnection"/>.
    /// </remarks>
    internal class ImageProcessingClient : IImagingConnection, IImagingClientCommunication, IDisposable
    {
        #region private
        /// <summary>
        /// Client Communication over TCP
        /// </summary>
        private IClientCommunication _automationClient;
        /// <summary>
        /// False until Initialize has created the client and hooked its events; cleared again when
        /// the host or port changes or the client is released.
        /// </summary>
        private bool _initialized;
        private string _hostName;
        private int _port;
        /// <summary>
        /// Internal communication interface to be used by new imaging system.
        /// </summary>
        private IImagingClientCommunication _clientComminication;
        /// <summary>
        /// Connection's accessor 
        /// </summary>
        private readonly ICommunicationClientAccessor _clientAccessor;
        #endregion 

        /// <summary>
        /// Client Constructor.
        /// </summary>
        public ImageProcessingClient()
        {
            // All clients built with this constructor share the one process-wide provider; the
            // other constructor lets a caller supply its own accessor.
            _clientAccessor = AutomationClientProvider.GetAutomationClientProvider();
            InitClass();
        }

        /// <summary>
        /// Initialize the calss
        /// </summary>
        private void InitClass()
        {
            _initialized = false;
            // ConnectToInstrument passes this field by reference to ImagingSystem, so it is set
            // here before any connection is made.
            _clientComminication = this;
        }

        /// <summary>
        /// Client Constructor.
        /// </summary>
        /// <param name="clientAccessor">Explicit accessor to use.</param>
        public ImageProcessingClient(ICommunicationClientAccessor clientAccessor)
        {
            _clientAccessor = clientAccessor;
            InitClass();
        }

        /// <summary>
        /// Get the path of imaging client interface.
        /// Because of AssemblyTrimmin it is NOT possible to use a static assembly reference!
        /// </summary>
        /// <returns>Path of the interface assembly, or null if it does not exist.</returns>
        private static string InterfacePath()
        {
            var asm = System.Reflection.Assembly.GetExecutingAssembly();
            var path = asm.Location;
            // GetDirectoryName returns null for a root or empty location; the Combine is skipped
            // then and File.Exists(null) returns false.
            path = System.IO.Path.GetDirectoryName(path);
            if (path != null)
            {
                path = System.IO.Path.Combine(path, "GALRARIX.ImageProcessingExtensions.dll");
            }
            // A missing assembly gives null rather than a path that does not exist, and
            // CreateAutomationClient receives that null.
            if (!File.Exists(path))
            {
                path = null;
            }
            return path;
        }

        /// <summary>
        /// Unregister from the automation client's events and release it.
        /// </summary>
        private void DisposeClient()
        {
            // The events are detached before the reference is dropped so the old client stops
            // calling this instance.
            if (_automationClient != null)
            {
                _automationClient.EventServerRequest -= OnAutomationClientEventServerRequest;
                _automationClient.EventClientNotificationServerCommandResponse -= OnAutomationClientEventClientNotificationServerCommandResponse;
                _automationClient.EventServerNotification -= OnAutomationClientEventServerNotification;
                _automationClient.EventServerError -= OnAutomationClientEventServerError;
            }
            _automationClient = null;
            // Cleared even when no client existed, so the next Initialize always builds a fresh
            // one.
            _initialized = false;
        }

        /// <summary>
        ///  Creates the automation client and registers for its events.
        /// </summary>
        /// <returns>True if the client is initialized.</returns>
        private bool Initialize()
        {
            // A client released by CloseConnection or Dispose is null, and _initialized stays false
            // when a created client's handlers failed to attach; either way a new client is built.
            if (_initialized && (_automationClient != null))
            {
                return true;
            }

            // Host and port are read at this moment, so ConnectToInstrument must store them before
            // calling here.
            _automationClient = _clientAccessor.CreateAutomationClient(
                new ImagingClientConnectionSettings(ConnectionProtocol.TCP, _hostName, _port), InterfacePath());
            //
            _automationClient.EventServerRequest += OnAutomationClientEventServerRequest;
            _automationClient.EventClientNotificationServerCommandResponse += OnAutomationClientEventClientNotificationServerCommandResponse;
            _automationClient.EventServerNotification += OnAutomationClientEventServerNotification;
            _automationClient.EventServerError += OnAutomationClientEventServerError;
            // Set only after all four handlers are attached; an exception from
            // CreateAutomationClient leaves it false and the next call tries again.
            _initialized = true;
            return _initialized;
        }

        /// <summary>
        /// Raises errors that were generated by the server.
        /// </summary>
        /// <param name="sender">The sender.</param>
        /// <param name="e">A <see cref="ErrorInfoEventArgs"/>
        ///  that contains the event data.</param>
        private void OnAutomationClientEventServerError(object sender, ErrorInfoEventArgs e)
        {
            RaiseEventError(e);
        }

        /// <summary>
        /// Raises notifications that were sent by the server.
        /// </summary>
        /// <param name="sender">The sender.</param>
        /// <param name="e">A <see cref="NotificationInfoEventArgs"/>
        ///  that contains the event data.</param>
        private void OnAutomationClientEventServerNotification(object sender, NotificationInfoEventArgs e)
        {
            RaiseEventServerNotification(e);
        }

        /// <summary>
        /// Raises the command response from server.
        /// </summary>
        /// <param name="sender">The sender.</param>
        /// <param name="e">A <see cref="CommandResponseEventArgs"/>
        ///  that contains the event data.</param>
        private void OnAutomationClientEventClientNotificationServerCommandResponse(object sender, CommandResponseEventArgs e)
        {
            RaiseEventServerCommandResponse(e);
        }

        /// <summary>
        /// Raises the request event.
        /// </summary>
        /// <param name="sender">The sender.</param>
        /// <param name="args">A <see cref="CommandEventArgs"/>
        ///  that contains the event data.</param>
        private void OnAutomationClientEventServerRequest(object sender, CommandEventArgs args)
        {
            // Requests whose command is not an ImagingServerCommand are dropped and reach no
            // subscriber.
            var command = args.Command as ImagingServerCommand;
            if (command == null)
            {
                return;
            }

            // Experiment commands are raised only through EventExperimentRequest, and all other
            // imaging commands only through EventServerRequest, never both.
            if (CommandCategoryHelper.IsExperimentCommand(command.Command))
            {
                RaiseEventExperimentRequest(new ImagingServerCommandArgs(command));
            }
            else
            {
                RaiseEventServerRequest(args);   
            }
        }
        /// <summary>
        /// Connects to the imaging instrument.
        /// </summary>
        /// <param name="hostName">Imaging host.</param>
        /// <param name="port"> port number</param>
        /// <returns>
        /// Imaging system object if success, 
        /// null in error.
        /// The option to identify error can be via exception.
        /// </returns>
        public IImagingSystem ConnectToInstrument(string hostName , int port)
        {
            try
            {
                // A new host or port forces Initialize to build a new client. The old client is
                // closed and unhooked here first.
                if ((hostName != _hostName) || (port != _port))
                {
                    CloseConnection();
                }
                _hostName = hostName;
                _port = port;
                if (!Initialize())
                {
                    return null;
                }

                if (!_automationClient.CreateConnectionToServer())
                {
                    return null;
                }
                // Each successful call returns a new ImagingSystem bound to this client's
                // communication interface.
                return new ImagingSystem(ref _clientComminication);
            }
            catch (Exception ex)
            {
                // Any failure is passed to ImagingExceptionsUtility and the caller gets null, as
                // for a refused connection.
                ImagingExceptionsUtility.ProcessAutomationException(ex);
                return null;
            }
        }

        /// <summary>
        /// Occurs when client has an error.
        /// </summary>
        public event EventHandler<ErrorInfoEventArgs> EventError;

        /// <summary>
        /// Raises the do notify.
        /// </summary>
        /// <param name="args">The <see cref="ErrorInfoEventArgs" />  instance containing the event data.</param>
        private void RaiseEventError(ErrorInfoEventArgs args)
        {
            var handler = EventError;
            if (handler != null)
            {
                // Task.Run runs the handlers on a thread-pool thread and returns at once, so a
                // slow subscriber does not hold up the automation client. The task is not
                // awaited, so exceptions from handlers never reach this class.
                Task.Run(() => handler(this, args));
            }
        }

        /// <summary>
        /// Occurs when client receives HandleServerCommandResponse.
        /// </summary>
        public event EventHandler<CommandResponseEventArgs> EventServerCommandResponse;

        /// <summary>
        /// Raises the do command response.
        /// </summary>
        /// <param name="args">The <see cref="CommandResponseEventArgs" /> instance containing the event data.</param>
        private void RaiseEventServerCommandResponse(CommandResponseEventArgs args)
        {
            var handler = EventServerCommandResponse;
            if (handler != null)
            {
                Task.Run(() => handler(this, args));
            }
        }

        /// <summary>
        /// Occurs when client receives a command request
        /// </summary>
        public event EventHandler<CommandEventArgs> EventServerRequest;

        /// <summary>
        /// Raises the do response.
        /// </summary>
        /// <param name="args">The <see cref="CommandEventArgs" />  instance containing the event data.</param>
        private void RaiseEventServerRequest(CommandEventArgs args)
        {
            var handler = EventServerRequest;
            if (handler != null)
            {
                Task.Run(() => handler(this, args));
            }
        }

        /// <summary>
        /// Occurs when client receives a notificatonp.
        /// </summary>
        public event EventHandler<NotificationInfoEventArgs> EventServerNotification;

        /// <summary>
        /// Raises the notification.
        /// </summary>
        /// <param name="args">NotificationInfoEventArgs.</param>
        private void RaiseEventServerNotification(NotificationInfoEventArgs args)
        {
            var handler = EventServerNotification;
            if (handler != null)
            {
                Task.Run(() => handler(this, args));
            }
        }

        /// <summary>
        /// Create a connection to the server.
        /// </summary>
        public bool CreateConnectionToServer()
        {
            if (!Initialize())
            {
                return false;
            }
            // After a successful Initialize the client is normally set; the null check only guards
            // the case where it has been released in between.
            return (_automationClient != null) && _automationClient.CreateConnectionToServer();
        }

        /// <summary>
        /// Send command with no output parameters.
        /// </summary>
        /// <param name="command">AutomationCommand.</param>
        /// <returns> CommandState </returns>
        public RejectionCode ExecuteCommand(AutomationCommand command)
        {
            // Each call re-creates the client if CloseConnection or Dispose released it, so
            // commands may be sent again after closing without reconnecting first.
            if (!Initialize())
            {
                return RejectionCode.InstrumentNotReady;
            }

            if (_automationClient != null)
            {
                // The client's result is mapped to a RejectionCode, so callers see codes rather
                // than the raw result.
                return _automationClient.ExecuteCommand(command).ToRejectionCode();
            }
            return RejectionCode.Unknown;
        }

        /// <summary>
        ///  Send command and expect back output parameters.
        /// </summary>
        /// <param name="command">Command to execute.</param>
        /// <param name="outParams">Command's output. null in error.</param>
        /// <returns>RejectionCode</returns>
        public RejectionCode ExecuteCommandWithResponse(AutomationCommand command, out CommandOutParams outParams)
        {
            // Set first so callers get null on every early return.
            outParams = null;
            if (!Initialize())
            {
                return RejectionCode.InstrumentNotReady;
            }

            if (_automationClient != null)
            {
                return _automationClient.ExecuteCommandWithResponse(command, out outParams).ToRejectionCode();
                
            }
            return RejectionCode.Unknown;
        }

        /// <summary>
        /// Close connection to client communication
        /// </summary>
        public void CloseConnection()
        {
            // Only an existing client is closed; calling this twice or before connecting does
            // nothing.
            if (_automationClient != null)
            {
                _automationClient.CloseConnection();
                // Released after closing so the next call builds and subscribes a fresh client.
                DisposeClient();
            }
        }

        /// <summary>
        /// Occurs when client receives a command request
        /// </summary>
        public event EventHandler<ImagingServerCommandArgs> EventExperimentRequest;

        /// <summary>
        /// Raises the do response.
        /// </summary>
        /// <param name="command">The imaging  command request from server.</param>
        private void RaiseEventExperimentRequest(ImagingServerCommandArgs command)
        {
            var handler = EventExperimentRequest;
            if (handler != null)
            {
                // Raised the same way as the other events: asynchronously and without awaiting.
                Task.Run(() => handler(this, command));
            }
        }

        /// <summary>
        /// Unhooks and drops the client without calling CloseConnection on it; call CloseConnection
        /// first to shut the connection down.
        /// </summary>
        public void Dispose()
        {
            DisposeClient();
        }
    }
}
