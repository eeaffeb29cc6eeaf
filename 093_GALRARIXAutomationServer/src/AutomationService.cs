using System;
using System.ServiceModel;
using System.Runtime.Remoting.Messaging;
using GALRARIX.AutomationInterface;

// Automation service - bind to WCF interface

namespace GALRARIX.AutomationServer
{
    /// <summary>
    /// Wrapper to Web service class
    /// </summary>
    [ServiceBehavior(InstanceContextMode = InstanceContextMode.Single,
                     ConcurrencyMode = ConcurrencyMode.Multiple,
                     IncludeExceptionDetailInFaults = true)] // Include Server Side exceptions to client faults

    public class AutomationService : IDisposable, IAutomationService
    {
        #region Members
        /// <summary>
        /// Taken from StaticServerNotification when constructed; it stays null if the factory never
        /// set one.
        /// </summary>
        private readonly IServerNotifications _serverNotification;  // Reference to the static notification interface
        private readonly object _synchConnect = new object();       // Connection handle (mutex)

        /// <summary>
        /// Client duplex channel. It is captured only inside a WCF operation (see Connect) and
        /// cleared when the channel faults or is disposed.
        /// </summary>
        private IAutomationNotification _callback;                  // Notifications to the client
        private ServerStatus _connectionStatus;                     // State of our connection
        #endregion Members

        #region Initialization

        /// <summary>
        /// InstanceContextMode.Single means WCF builds one instance for the host, so the handlers
        /// below are attached once per host.
        /// </summary>
        public AutomationService()  // Constructor      
        {
            _connectionStatus = ServerState.NotConnected;       // Default not connected

            // This must be set before the host creates the service, or every server-side path
            // below is skipped.
            _serverNotification = StaticServerNotification.GetServerNotification(); // Get the notification reference
            if (_serverNotification == null)
            {
                return;                                         // Tough - no reference call connect to fix
            }

            // Initialize references to and from IAutomationNotification (client and our static instance)
            _serverNotification.EventCommandResponse        += OnServerNotificationEventCommandResponse; // Commands (response)
            _serverNotification.EventDisconnected           += OnServerNotificationEventDisconnected;    // Connected and disconnected delegates
            _serverNotification.EventError                  += OnServerNotificationEventError;
            _serverNotification.EventServerRequest          += OnServerNotificationEventServerRequest;   // Operation delegate (sent by server)
            _serverNotification.EventNotification           += OnServerNotificationEventNotification;    // Notification Event
        }
        #endregion Initialization

        #region IAutomationService Implementation (Invoked by client)

        /// <summary>
        /// Send an operation command to a server
        /// </summary>
        /// <param name="command"></param>
        /// <returns>0 - operation acknowledged, otherwise an error was detected (see ErrorCript)</returns>
        public int SendCommand(AutomationCommand command)
        {
            // With no notification interface the command is not forwarded, yet 0 (acknowledged) is
            // still returned.
            if (_serverNotification != null)
               return _serverNotification.DoCommand(command);         // Send an operation command to the server   
            return 0;                                                          
        }

        /// <summary>
        /// Send an operation command to a server with a response
        /// </summary>
        /// <param name="command"></param>
        /// <returns>0 - operation acknowledged and a response is returned otherwise an error was detected (see ErrorCript)</returns>
         public int SendCommandWithResponse (AutomationCommand command, out CommandOutParams outParams)
        {
            // An out parameter must be assigned on every path, including when no notification
            // interface exists.
            outParams = null;
            if (_serverNotification != null)
                return _serverNotification.DoCommandWithResponse(command, out outParams);         // Send an operation command to the server   
             return 0;                                                          
       }
 
        /// <summary>
        /// Test if we can connect to our server and then to our client. If so, broadcast there is a connection.
        /// </summary>
        /// <returns>True succeeded, false an error occurred.</returns>
        /// <remarks>
        /// All calls for GetCallbackChannel must be made in the context of a WCF operation from WCF
        /// </remarks>
        public bool ConnectToServer()
        {
            // This defaults to true, so with no notification interface the service still connects
            // locally.
            bool result = true;

            // And broadcast to the clients that we are connected - true here as (since we are static) we are already connected
            if (_serverNotification != null)              
                result = _serverNotification.DoConnect();   // Test if we can Connect (ask the IServerNotification interface
            if (result)                                    // if OK - connect to the client locally
            {
                // This runs inside the client's WCF call, so OperationContext.Current is valid
                // here and the callback channel can be captured.
                result = Connect();                         // Connect locally
                if(result)
                    BroadcastConnected();                   // Broadcast to all our client peers
               return result;
            }
               return result;
        }
        /// <summary>
        /// Tell the server and adapters that we are disconnecting and close our sockets
        ///  Disconnect notification is to the server and adapter clients on options
        /// </summary>
        public void DisconnectFromServer()
        {
            // First notify the Interface we are disconnecting each client must decrement the communication mutex. 
            // This is a sync occurrence (all must disconnect before we our server is notified
            // And broadcast to the clients that we are connected - false here as (since we are static) we are sill connected
            if(_serverNotification != null)
                _serverNotification.ClientDisconnected();

            // The server is told before the local callback state is torn down.
            Disconnect(); // Disconnect our self
        }

        #endregion IAutomationService Implementation

        #region NotificationInterface (Invoked by Server)

        /// <summary>
        /// Called by out local server to notify the client of a notification.
        /// </summary>
        /// <param name="notification"></param>
        private void OnServerNotificationEventNotification(ServiceNotificationArgs notification)
        {
            // Notifications are dropped silently when no client callback is held; there is no
            // CheckAlive reconnect here.
            if (_callback != null)
            {
                _callback.Notification(notification.Notification);
            }
        }
        #endregion NotificationInterface

        #region Communication Event handling
        /// <summary>
        /// On new event.
        /// </summary>
        private event AutomationCallbackHandler EventCommunicationEvent; // Declare our connection (ties to client)

        /// <summary>
        /// Called by out local server to do an operation requested by the client.
        /// </summary>
        /// <param name="automationCommand"></param>
        /// <returns>0 succeeded operation, -1 an error occurred</returns>
        private int OnServerNotificationEventServerRequest(AutomationCommandArgs automationCommand)
        {
            // First check if we are alive
            if (!CheckAlive())
            {
                // -1 also covers the case where no callback could be obtained, for example when
                // called outside a WCF operation.
                return -1;                          // get a value == -1 to indicate internal error
            }
            // Then call our client to run the command
            if (_callback.ServerRequest(automationCommand.Command)) // Call the client and when done return a 0 for success
            {
                return 0;
            }
            else
            {
                return -1;                                          // return -1 to tell the service an error
            }
        }
        /// <summary>
        /// Called by out local server to broadcast an error.
        /// </summary>
        /// <param name="error"></param>
        private void OnServerNotificationEventError(ServiceErrorArgs error)
        {
            if (!CheckAlive())
            {
                return;                     // Not connected probably during shutdown
            }

            // CheckAlive returning true guarantees _callback is non-null at this point.
            _callback.ErrorNotification(error.Error);
        }

        /// <summary>
        /// Called by out local server to does a servers responses request from the client.
        /// </summary>
        /// <returns>True succeeded, false operation completed with errors</returns>
        private bool OnServerNotificationEventDisconnected()
        {
            // First check if we are alive
            if (!CheckAlive())
            {
                return false;
            }

            // Then tell our client we are disconnected
            _callback.ServerStatus(ServerState.NotConnected);
            return true;
        }

        /// <summary>
        /// Called from our local server to does a servers responses request from the client.
        /// </summary>
        /// <returns>True succeeded, false operation completed with errors</returns>
        private bool OnServerNotificationEventConnected()
        {
            // First check if we are alive
            if (CheckAlive())
            {
                _callback.ServerStatus(ServerState.Connected);
                return true;
            }
            return false;
        }
        /// <summary>
        /// Called from our local server to does a servers responses request from the client.
        /// No operations are required for this 
        /// </summary>
        /// <param name="response"></param>
        /// <returns>0 succeeded, -1 operation completed with errors</returns>
        private int OnServerNotificationEventCommandResponse(CommandResponseArgs response)
        {
            // First check if we are alive
            if (CheckAlive())
            {
                // Then call our client with the response
                if (_callback.CommandResponse(response.Response))
                {
                    return 0;
                }
                else
                {
                    return -1;
                }
            }
            else
                return -1;
        }
        #endregion Service local delegate

        #region Connect and Disconnect
        /// <summary>
        /// Check the connection, connecting if needed
        /// </summary>
        private bool CheckAlive()
        {
            // are we connected and do we have a valid callback object?
            if (_connectionStatus != null)
            {
                // Both conditions are needed: a faulted channel resets the status, and disposal
                // clears _callback.
                if (_connectionStatus == ServerState.Connected && _callback != null)
                {
                    return true;
                }
            }
            // Reconnecting only succeeds when running inside a WCF operation. From a server-raised
            // event, OperationContext.Current is normally null, so Connect fails and returns
            // false.
            if (Connect())                                     // test the connection
            {
                return true;
            }
            return false;
        }

        /// <summary>
        /// Connect to server and register
        /// </summary>
        private bool Connect()
        {
            bool result = false;
            #region Connect
            // Serialises connect against DisposeConnectionObject, which takes the same lock,
            // because ConcurrencyMode.Multiple allows parallel calls.
            lock (_synchConnect) // Single threaded section:
            {
                if (_connectionStatus != null)                              // Check if we have an established connection
                {
                    if (_connectionStatus == ServerState.Connected)         // true - we are already connected
                    {
                        return true;                                        // OK we are already connected   
                    }
                }
                try
                {
                    _connectionStatus = ServerState.Connecting;             // indicate
                    // This throws when there is no current operation context; the catch below
                    // turns that into a false result.
                    _callback = OperationContext.Current.GetCallbackChannel<IAutomationNotification>();  // Get our clients call back interface
                    // This guard keeps exactly one subscriber. BeginInvoke in
                    // BroadcastServerStatus needs a single-target delegate.
                    if (EventCommunicationEvent == null)
                    {
                        EventCommunicationEvent += OnAutomationServiceCommunicationEvent;
                    }
                    //  Initialize out client callback object, and hook into the communication object.
                    //  so we know if the comm object goes away
                    if (_callback is ICommunicationObject commObject)
                    {
                        // A faulted channel resets the state, so the next CheckAlive attempts to
                        // reconnect.
                        commObject.Faulted += commObject_Faulted;
                    }
                 
                    // The status is set last, so a failure partway through never leaves the state
                    // as Connected.
                    _connectionStatus = ServerState.Connected;          // indicate we are connected (A notify event will occur almost immediately)
                }
                catch (Exception e)
                {
                    LogMessage("Error connecting: " + e.Message);
                    // A failed attempt always ends as NotConnected, never left at Connecting.
                    _connectionStatus = ServerState.NotConnected;   // not sure we are just going to blow it off        
                    return result;
                }
            }
            #endregion Connect
            return true;
        }

        /// <summary>
        /// This may run on a channel thread; disposal takes the connect lock.
        /// </summary>
        private void commObject_Faulted(object sender, EventArgs e)
        {
           _connectionStatus = ServerState.NotConnected;
            DisposeConnectionObject();
        }

        private void OnAutomationServiceCommunicationEvent(object sender, ServerStatusArgs args)
        {
            if (args == null)
            {
                return;
            }
            // This handler runs on a thread-pool thread from BeginInvoke, where a reconnect
            // usually fails, so it depends on an already held callback.
            if (!CheckAlive())
            {
                return;         // not connected probably during shutdown
            }
            _callback.ServerStatus(args.Status);
        }

        protected void BroadcastServerStatus(ServerStatusArgs args)  // Used by our embeded adapter
        {
            if (EventCommunicationEvent != null)
            {
                // The status is pushed asynchronously so the calling WCF operation does not block
                // on the client callback. EndAsyncServerStatus completes the call.
                EventCommunicationEvent.BeginInvoke(this, args, EndAsyncServerStatus,null);
            }
        }
        // Called when we're done
        private void EndAsyncServerStatus(IAsyncResult ar)
        {
            try
            {
                AsyncResult result = (AsyncResult)ar;
                AutomationCallbackHandler caller = (AutomationCallbackHandler)result.AsyncDelegate;
                // EndInvoke must be called to release the async call's resources and to surface
                // any exception from the handler.
                caller.EndInvoke(ar);
            }
            catch (Exception e)
            {
                LogMessage("Error broadcasting status: " + e.Message);
            }
        }
        /// <summary>
        /// Broadcast a connection to all clients
        /// </summary>
        protected void BroadcastConnected()  // Used by our embeded adapter
        {
            BroadcastServerStatus(new ServerStatusArgs(ServerState.Connected));
        }
        /// <summary>
        /// Broadcast a disconnection to all clients
        /// </summary>
        protected void BroadcastDisconnected()  // Used by our embeded adapter
        {
            BroadcastServerStatus(new ServerStatusArgs(ServerState.NotConnected));
        }

        private void LogMessage(string str)
        {
        }

        /// <summary>
        /// disconnect from server
        /// </summary>
        public bool Disconnect() 
        {
            try
            {
                BroadcastDisconnected();
                // Gives the asynchronous NotConnected broadcast time to reach the client while the
                // status is still Connected and CheckAlive passes.
                System.Threading.Thread.Sleep(500); 
            }
            catch (Exception error)
            {
                LogMessage("Error disconnecting: " + error.Message);
                return false;
            }
            finally
            {
                // This runs whether or not the broadcast failed, so the service always ends as
                // NotConnected.
                _connectionStatus = ServerState.NotConnected;
            }
         return true;
        }
        #endregion Connect and Disconnect

        #region IDisposable Members

        /// <summary>
        /// Detaches from the shared notification object, so the static reference no longer keeps
        /// this instance alive or calls into it.
        /// </summary>
        public void Dispose()
        {
            DisposeConnectionObject();
            if (_serverNotification == null)
            {
                return;
            }
            _serverNotification.EventCommandResponse    -= OnServerNotificationEventCommandResponse; // Commands (response)
            _serverNotification.EventDisconnected       -= OnServerNotificationEventDisconnected;    // Connected and disconnected delegates
            _serverNotification.EventError              -= OnServerNotificationEventError;
            _serverNotification.EventServerRequest      -= OnServerNotificationEventServerRequest;   // Operation delegate (sent by server)
            _serverNotification.EventNotification       -= OnServerNotificationEventNotification;    // Notification (sent by server)
        }

        #endregion

        #region Primitives
        /// <summary>
        /// Dispose of our connection object
        /// </summary>
        private void DisposeConnectionObject()
        {
           
            // Shares the lock with Connect so the callback is not swapped while it is being torn
            // down.
            lock (_synchConnect)                                            // Single threaded section during dispose:
            {
                if (_callback != null)
                {
                    var commObject = _callback as ICommunicationObject;    // If our client has gone away
                    if (commObject != null)
                    {
                        // The handler is unhooked first, so Abort cannot re-enter
                        // commObject_Faulted.
                        commObject.Faulted -= commObject_Faulted;              // remove the connection
                        try
                        {
                            // Abort drops the channel at once. The Close that follows may throw on
                            // an aborted channel, and the empty catch absorbs that.
                            commObject.Abort();                             // clean up our artifacts
                            commObject.Close();
                        }
                        catch (Exception)
                        {
                        }
                    }
                    // The status resets only when a callback existed; with no callback the state
                    // is left as it is.
                    _callback = null;                                               // Ensure we're clean when done
                    _connectionStatus = ServerState.NotConnected;
                }
            }
        }
        /// <summary>
        /// class to publish user automation status
        /// </summary>
        public class ServerStatusArgs : EventArgs
        {
            #region ServerState Member

            public ServerStatusArgs(ServerStatus state)
            {
                Status = state;
            }

            public ServerStatus Status
            {
                get;
                protected set;
            }

            #endregion ServerState
        }
        /// <summary>
        /// Signature for EventCommunicationEvent. BeginInvoke/EndInvoke are used on it, which the
        /// .NET Framework supports.
        /// </summary>
        public delegate void AutomationCallbackHandler(object sender, ServerStatusArgs args);
        #endregion Primitives
    }
}
