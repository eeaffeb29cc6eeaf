/*
 * Wraps a WCF duplex connection to the automation service behind IClientCommunication and relays
 * the service's callbacks to subscribers as .NET events. AutomationClientAccessor builds an
 * AutomationClient from connection settings and a dependancyPath string. The client creates a
 * ServerCommunication when CreateConnectionToServer is called, either directly or from a command
 * call, and passes itself as the IInstrumentNotification that ServerCommunication forwards server
 * callbacks to. Connect and disconnect run through single-subscriber delegates started with
 * BeginInvoke and then joined with EndInvoke, so the caller blocks until the handshake finishes.
 * Callbacks are handed to each event handler without waiting, so the server gets its answer at
 * once.
 */
using System;
using System.ServiceModel;
using GALRARIX.AutomationInterface;
using GALRARIX.AutomationUtility;
using GALRARIX.CommonComponents.ErrorHandling;

namespace GALRARIX.AutomationClient
{
    /// <summary>
    /// Automation connection settings
    /// </summary>
	public class AutomationClientConnectionSettings : ConnectionSettings 
	{
        /// <summary>
        /// Creating Automation connection settings
        /// </summary>
        /// <param name="protocolType">Protocol type: can be Network pipe, tcp/ip protocol, Named pipe</param>
        /// <param name="serviceLocation">Service location</param>
        /// <param name="extentionPropertyName">extention value</param>
        /// <param name="port">Port</param>
		public AutomationClientConnectionSettings(ConnectionProtocol protocolType, string serviceLocation, int port, string extentionPropertyName)
            : base(protocolType, serviceLocation, port, extentionPropertyName, typeof(IAutomationService), typeof(AutomationClient))
		{
		}
	}

    /// <summary>
    /// Access to client instance
    /// </summary>
    public class AutomationClientAccessor
    {
        /// <summary>
        /// Creating Automation client
        /// </summary>
        /// <param name="settings">
        /// Configuration settings
        /// </param>
        /// <param name="dependancyPath"></param>
        /// <returns>
        /// Instance of client
        /// </returns>
        public static IClientCommunication CreateAutomationClient(IConnectionSettings settings, string dependancyPath)
        {
           // AutomationClient is internal, so outside code reaches it only through the returned
           // IClientCommunication; no connection is opened here.
           var client = new AutomationClient(settings, dependancyPath);
           return client;
        }
    }

    #region InstrumentNotification

    /// <summary>
    /// Each event is raised with BeginInvoke on a thread-pool thread, so the WCF callback thread
    /// never waits for handlers. Handler exceptions are lost because EndInvoke is never called.
    /// Each subscribed handler is started separately with its own BeginInvoke.
    /// </summary>
    class InstrumentNotification : IInstrumentNotification, IClientNotification
    {
        /// <summary>
        /// Each of these events is raised from the matching server callback below, which
        /// ServerCommunication forwards to this object.
        /// </summary>
        public event EventHandler<ErrorInfoEventArgs> EventServerError;
        public event EventHandler<CommandResponseEventArgs> EventClientNotificationServerCommandResponse;
        public event EventHandler<CommandEventArgs> EventServerRequest;
        public event EventHandler<NotificationInfoEventArgs> EventServerNotification;

        /// <summary>
        /// Every handler gets its own args object wrapping the same ErrorInfo, so handlers share
        /// the payload but not the args instance.
        /// </summary>
        public void Error(ErrorInfo error)
        {
            if (EventServerError != null) 
                foreach (EventHandler<ErrorInfoEventArgs> handler in EventServerError.GetInvocationList())
                    handler.BeginInvoke(this, new ErrorInfoEventArgs(error), null, null);
        }

        public bool CommandResponse(CommandResponseParams response)
        {
            if (EventClientNotificationServerCommandResponse != null)
                foreach (EventHandler<CommandResponseEventArgs> handler in EventClientNotificationServerCommandResponse.GetInvocationList())
                    handler.BeginInvoke(this, new CommandResponseEventArgs(response), null, null);
            // True is returned once the handlers have been queued, whether or not any are
            // subscribed or later succeed; ServerCommunication passes this value back to the
            // server.
            return true;
        }

        public bool ServerRequest(AutomationCommand command)
        {
            if (EventServerRequest != null)
                foreach (EventHandler<CommandEventArgs> handler in EventServerRequest.GetInvocationList())
                    handler.BeginInvoke(this, new CommandEventArgs(command), null, null);
            return true;
        }

        public void Notification(NotificationInfo notification)
        {
            if (EventServerNotification != null)
                foreach (EventHandler<NotificationInfoEventArgs> handler in EventServerNotification.GetInvocationList())
                    handler.BeginInvoke(this, new NotificationInfoEventArgs(notification), null, null);
        }
    }

    #endregion

    #region AutomationClient
    /// <summary>
    /// AutomationClient class.
    /// </summary>
    class AutomationClient : InstrumentNotification, IClientCommunication, IDisposable
    {
        #region Events and Fields

        /// <summary>
        /// Each event gets exactly one subscriber in the constructor, which BeginInvoke requires,
        /// because a delegate with several targets cannot be invoked asynchronously.
        /// </summary>
        protected event ConnectionEvent EventConnect;
        protected event ConnectionEvent EventDisconnectFromServer;

        /// <summary>
        /// Null until the first CreateConnectionToServer call, and replaced by a new instance each
        /// time that call finds no live connection.
        /// </summary>
        private ServerCommunication _serverCommunication;

        /// <summary>
        /// Atomation service object
        /// </summary>
        public IAutomationService AutomationService
        {
            // This stays null before the first connect attempt; afterwards it is whatever service
            // proxy the current ServerCommunication holds, which can also be null.
            get { return (_serverCommunication == null) ? null : _serverCommunication.AutomationService; }
        }

        private readonly IConnectionSettings _connectionSettings;
        /// <summary>
        /// The stored value is passed through to ServerCommunication, which uses it to load WCF
        /// known types for the contract.
        /// </summary>
        private readonly string _dependancyObject = "";

        #endregion

        #region Construction

        /// <summary>
        /// AutomationClient constructor.
        /// Called by AutomationClientAccessor or the derived classes (in case of wrappers to other connections, whether via
        /// web service or other remoting method).
        /// </summary>
        /// <param name="settings"></param>
        protected internal AutomationClient(IConnectionSettings settings, string dependancyPath)
        {
            _connectionSettings = settings;
            _dependancyObject = dependancyPath;
            // Both handlers forward to _serverCommunication and read the field when they run, so
            // they act on whichever instance is current at that time.
            EventDisconnectFromServer += ClientCommunicationEventDisconnect;
            EventConnect += ClientCommunicationEventConnect;
        }

        private bool IsConnected
        {
            get
            {
                // The status is owned by ServerCommunication and drops to NotConnected when the
                // channel closes, faults or disconnects, which sends the next call here into a
                // full reconnect.
                return (_serverCommunication != null) && (_serverCommunication.ConnectionStatus == ConnectionStatus.Connected);
            }
        }

        #endregion

        public bool CreateConnectionToServer()
        {
            // The method returns true or throws, so ExecuteCommand and ExecuteCommandWithResponse
            // always try to send after it returns; a failed handshake inside ServerCommunication
            // is recorded through its SetLastError, not through this return value.
            if (IsConnected)
                return true;
            try
            {
                _serverCommunication = ServerCommunication.CreateServerCommunication(_connectionSettings, this, _dependancyObject);
                // Errors that ServerCommunication reports through OnError come back as a
                // ComponentException thrown from HandleErrorFromThread.
                _serverCommunication.OnError += this.HandleErrorFromThread;
                
                // The connect runs on a thread-pool thread, and EndInvoke blocks until it ends; an
                // exception from the handler is rethrown here by EndInvoke and reaches the catch
                // below.
                IAsyncResult asyncResult = EventConnect.BeginInvoke(null, null);
                EventConnect.EndInvoke(asyncResult);
                return true;
            }
            catch (Exception exception)
            {
                throw exception;
            }
        }

        private void ClientCommunicationEventConnect()
        {
            _serverCommunication.ExecuteCreateConnectionToServer();
        }

        private void HandleErrorFromThread(object sender, IComponentError error)
        {
            // The exception is thrown on whatever thread raised OnError, which makes an error
            // report a failure of that caller.
            throw new ComponentException(error);
        }

        private void ClientCommunicationEventDisconnect()
        {
            // The null check covers a CloseConnection call made before any connect attempt.
            if (_serverCommunication != null)
                _serverCommunication.DisconnectFromServer();
        }

        /// <summary>
        /// Execute command
        /// </summary>
        public int ExecuteCommand(AutomationCommand command)
        {
            // Example: on the first call, IsConnected is false, so a ServerCommunication is built
            // and connected, and then the command is sent; on later calls the connect step returns
            // at once while the status stays Connected.
            if (CreateConnectionToServer())
                return _serverCommunication.ExecuteCommand(command);
            return -1;
        }

        /// <summary>
        /// Execute command With Return command
        /// </summary>
        public int ExecuteCommandWithResponse(AutomationCommand command, out CommandOutParams outParams)
        {
            // The out value must be assigned on every path, so it starts as null before the
            // connect attempt.
            outParams = null;
            if (CreateConnectionToServer())
                return _serverCommunication.ExecuteCommandWithResponse(command, out outParams);
            return -1;
        }

        #region Close communication

        /// <summary>
        /// closeConnection
        /// </summary>
        public void CloseConnection()
        {
            try
            {
                // This is synchronous for the caller, because the disconnect handshake in
                // ServerCommunication can wait up to 60 seconds for the server. Afterwards the
                // status is NotConnected, so the next command reconnects with a new
                // ServerCommunication.
                IAsyncResult asyncResult = EventDisconnectFromServer.BeginInvoke(null, null);
                EventDisconnectFromServer.EndInvoke(asyncResult);
            }
            catch (Exception exception)
            {
                throw exception;
            }
        }

        #endregion

        #region IDisposable Members

        /// <summary>
        /// Dispose
        /// </summary>
        public void Dispose()
        {
            // The handlers are removed first, so later connect or disconnect calls no longer reach
            // ServerCommunication through these events.
            if (EventDisconnectFromServer != null)
            {
                EventDisconnectFromServer -= ClientCommunicationEventDisconnect;
            }

            if (EventConnect != null)
            {
                EventConnect -= ClientCommunicationEventConnect;
            }

            if (_serverCommunication == null)
                return;

            // OnError is detached before Dispose, so errors reported while ServerCommunication
            // disconnects are not turned into thrown ComponentExceptions.
            _serverCommunication.OnError -= this.HandleErrorFromThread;

            _serverCommunication.Dispose();
        }

        #endregion

    }
    #endregion
}
