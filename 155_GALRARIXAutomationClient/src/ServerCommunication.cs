/*
 * Runs the client end of a WCF duplex session with the automation service and defines the
 * interfaces the client layer talks through. ServerCommunication builds a DuplexChannelFactory
 * with itself as the callback object, asks the server to connect, and then waits on a
 * ManualResetEvent until the server's ServerStatus callback confirms the connection. The
 * disconnect handshake works the same way with a second event. Commands go through the proxy, and
 * a faulted channel is rebuilt and the command retried once. Failures are recorded through
 * SetLastError, which is inherited from ErrorHandlingImp and is governed by the IsThrowException
 * flag that some paths switch off for a time. Error, response, request and notification callbacks
 * from the server are passed on to the IInstrumentNotification given at creation.
 */
using System;
using System.Collections.Generic;
using System.Threading;
using System.ServiceModel;
using System.ServiceModel.Description;
using GALRARIX.AutomationInterface;
using GALRARIX.AutomationUtility;
using GALRARIX.CommonComponents;
using GALRARIX.CommonComponents.ErrorHandling;

namespace GALRARIX.AutomationClient
{
    #region AssemblyErrorCodes enum

    /// <summary>
    /// Error codes for this Assembly.
    /// </summary>
    [RegisteredErrorCode(ComponentID = "AutomationClient")]
    public enum AssemblyErrorCodes
    {
        [DisplayString("Success")]
        Success = 0,

        [DisplayString("Unknown Error")]
        Unknown = 1,

        [DisplayString("Warning")]
        Warning = 2,

        /// <summary>
        /// Failure codes are negative and success is zero, so these values double as the int
        /// results of the command methods when SetLastError returns them.
        /// </summary>
        [DisplayString("Communication Error.")]
        CommunicationError = -1,

        [DisplayString("Communication Time Out Error.")]
        CommunicationTimedOut = -2,

        [DisplayString("Error on disconnect from server.")]
        ErrorOnDisconnectFromServer = -3,

        [DisplayString("Cannot Close communication channel.")]
        CannotCloseCommunicationChannel = -4,

        [DisplayString("Error dispose communication channel.")]
        ErrorDisposeCommunicationObject = -5,

        [DisplayString("Error reopen communication channel.")]
        ErrorReOpenCommunicationChannel = -6,
    }

    #endregion


    /// <summary>
    /// Client communication with the server
    /// </summary>
    public interface IClientCommunication : IClientNotification
    {
        /// <summary>
        /// Create communication
        /// </summary>
        bool CreateConnectionToServer();

        /// <summary>
        /// Execute command
        /// </summary>
        int ExecuteCommand(AutomationCommand command);

        /// <summary>
        /// Execute command With Return command
        /// </summary>
        int ExecuteCommandWithResponse(AutomationCommand command, out CommandOutParams outParams);

        /// <summary>
        /// Close communication
        /// </summary>
        void CloseConnection();
    }

    /// <summary>
    /// Interface for client to know of notifications from server.
    /// </summary>
    public interface IClientNotification
    {
        /// <summary>
        /// Notified for error
        /// </summary>
        event EventHandler<ErrorInfoEventArgs> EventServerError;

        /// <summary>
        /// Notified for command response
        /// </summary>
        event EventHandler<CommandResponseEventArgs> EventClientNotificationServerCommandResponse;

        /// <summary>
        /// Notified for command
        /// </summary>
        event EventHandler<CommandEventArgs> EventServerRequest;

        /// <summary>
        /// Notified for notification
        /// </summary>
        event EventHandler<NotificationInfoEventArgs> EventServerNotification;
    }

    #region IInstrumentNotification interface

    /// <summary>
    /// Instrument notification interface.
    /// </summary>
    public interface IInstrumentNotification
    {
        /// <summary>
        /// Server notify error
        /// </summary>
        void Error(ErrorInfo error);

        /// <summary>
        /// Server notify command response
        /// </summary>
        bool CommandResponse(CommandResponseParams response);

        /// <summary>
        /// Server notify command request
        /// </summary>
        bool ServerRequest(AutomationCommand command);

        /// <summary>
        /// Server notify notification
        /// </summary>
        void Notification(NotificationInfo info);
    }

    #endregion

    /// <summary>
    /// Delegate event for device communication connection
    /// </summary>
    public delegate void ConnectionEvent();

    /// <summary>
    /// Server communication class.
    /// </summary>
    [CallbackBehavior(UseSynchronizationContext = false)]
    public class ServerCommunication : ErrorHandlingImp, IAutomationNotification, IDisposable
    {
        /// <summary>
        /// WaitOne takes milliseconds, so the client waits 30 seconds for the connect confirmation
        /// and 60 seconds for the disconnect confirmation.
        /// </summary>
        private const int c_connectTimeOut = 30000;
        private const int c_disconnectTimeOut = 60000;

        /// <summary>
        ///  Getting Service to client communication
        /// </summary>
        public IAutomationService AutomationService { get { return _automationService; } }

        #region Private fields

        /// <summary>
        /// The status is written by the connect and disconnect paths, by CloseChannel failures and
        /// by the factory's Closing and Faulted handlers; AutomationClient reads it to decide
        /// whether to reconnect.
        /// </summary>
        private ConnectionStatus _status;
        private DuplexChannelFactory<IAutomationService> _communicationChannel;
        private IConnectionSettings _connectionSettings;
        private IInstrumentNotification _instrumentNotification;
        private string _dependancyPath;
        private IAutomationService _automationService = null;

        private event ConnectionEvent EventConnect;
        private event ConnectionEvent EventDisconnectFromServer;

        /// <summary>
        /// Both events are reset before each request and set only by the ServerStatus callback, so
        /// a wait can only end early because of a confirmation sent after the reset.
        /// </summary>
        private readonly ManualResetEvent _eventConnected = new ManualResetEvent(false);
        private readonly ManualResetEvent _eventDisconnect = new ManualResetEvent(false);

        #endregion

        #region Construction

        /// <summary>
        /// The constructor is private, so instances come only from CreateServerCommunication, whose
        /// object initializer sets the settings, the notification target and the path after this
        /// constructor has run.
        /// </summary>
        private ServerCommunication()
        {
            _status = ConnectionStatus.NotConnected;
            EventConnect += ExecuteCreateConnectionToServer;
            EventDisconnectFromServer += DisconnectFromServer;
            IsThrowException = true;
            _communicationChannel = null;
            _automationService = null;
        }

        internal static ServerCommunication CreateServerCommunication(IConnectionSettings settings, IInstrumentNotification instrumentNotification,string dependancyPath)
        {
            var cl = new ServerCommunication {_connectionSettings = settings, _instrumentNotification = instrumentNotification, _dependancyPath = dependancyPath};
            return cl;
        }

        #endregion

        /// <summary>
        /// Connection status
        /// </summary>
        public ConnectionStatus ConnectionStatus { get { return _status; } }

        /// <summary>
        /// Create communication
        /// </summary>
        public void ExecuteCreateConnectionToServer()
        {
            // Reset event
            _eventConnected.Reset();
            // The status stays NotConnected on every early return and on every caught failure
            // below, because only the success path sets Connected.
            _status = ConnectionStatus.NotConnected;
            try
            {
                // Any earlier factory is dropped first, so each attempt starts from a new factory
                // and the old Closing and Faulted handlers are detached.
                DisposeCommunicationObject();

                // Passing this as the callback instance routes the server's duplex calls to
                // ServerStatus, ErrorNotification and the other callback methods of this class.
                _communicationChannel = new DuplexChannelFactory<IAutomationService>(this, _connectionSettings.GetBinding(), _connectionSettings.GetEndpointAddress());
                // Known types are looked up by the contract name and added to every operation, so
                // the serializer accepts those derived types in any message; a null result leaves
                // the contract unchanged.
                ICollection<Type> knownTypes = WCFKnownTypesHelper.LoadKnownTypes(_dependancyPath, _communicationChannel.Endpoint.Contract.Name);
                if (knownTypes!=null)
                {
                    foreach (OperationDescription op in _communicationChannel.Endpoint.Contract.Operations)
                    {
                        foreach (Type type in knownTypes)
                        {
                            op.KnownTypes.Add(type);
                        }
                    }
                }

                _automationService = _communicationChannel.CreateChannel();
                // A null proxy ends the attempt with no error recorded, and the status stays
                // NotConnected.
                if (_automationService == null)
                    return;

                _communicationChannel.Closing += new EventHandler(mChannelFactory_Closing);
                _communicationChannel.Faulted += new EventHandler(mChannelFactory_Faulted);

                if (_automationService.ConnectToServer())
                {
                    // The status is set to Connected once the wait ends, including after a
                    // timeout, provided SetLastError returns. A false answer from ConnectToServer
                    // skips both steps and leaves NotConnected.
                    if (!_eventConnected.WaitOne(c_connectTimeOut))
                        SetLastError(AssemblyErrorCodes.CommunicationTimedOut, false);
                    _status = ConnectionStatus.Connected;
                }
            }
            catch (CommunicationException ex)
            {
                // Each handler disposes the factory so that a failed attempt does not leave a
                // half-built channel behind, and records a code that depends on the exception
                // type.
                DisposeCommunicationObject();
                SetLastError(AssemblyErrorCodes.CommunicationError, ex, false);
            }
            catch (TimeoutException ex)
            {
                DisposeCommunicationObject();
                SetLastError(AssemblyErrorCodes.CommunicationTimedOut, ex, false);
            }
            catch (Exception exception)
            {
                DisposeCommunicationObject();
                SetLastError(AssemblyErrorCodes.Unknown, exception, false);
            }
        }

        /// <summary>
        /// Execute command
        /// </summary>
        public int ExecuteCommand(AutomationCommand command)
        {
            return DoExecuteCommand(command, true);
        }

        private int DoExecuteCommand(AutomationCommand command, bool bRedo)
        {
            try
            {
                // A null proxy means no successful connect happened, and the method then falls
                // through to return Success without sending anything.
                if (_automationService != null)
                    return _automationService.SendCommand(command);
            }
            catch (CommunicationObjectFaultedException exf)
            {
                // bRedo allows exactly one retry. If the first send faults and the reopen works,
                // the command is sent again with bRedo false, and a second fault returns the
                // CommunicationError result of SetLastError.
                if (bRedo && ReopenChanel()) 
                    return DoExecuteCommand(command, false);
                return SetLastError(AssemblyErrorCodes.CommunicationError, exf, false);
            }
            catch (Exception ex)
            {
                return SetLastError(AssemblyErrorCodes.Unknown, ex, false);
            }
            return (int)AssemblyErrorCodes.Success;
        }

        /// <summary>
        /// Execute command With Return command
        /// </summary>
        public int ExecuteCommandWithResponse(AutomationCommand command, out CommandOutParams outParams)
        {
            return DoExecuteCommand(command, out outParams, true);
        }

        /// <summary>
        /// Execute command
        /// </summary>
        private int DoExecuteCommand(AutomationCommand command, out CommandOutParams outParams, bool bRedo)
        {
            outParams = null;
            try
            {
                if (_automationService != null)
                    return _automationService.SendCommandWithResponse(command, out outParams);
            }
            catch (CommunicationObjectFaultedException exf)
            {
                if (bRedo && ReopenChanel())
                    return DoExecuteCommand(command, out outParams, false);
                // outParams is cleared on each failure path, so a caller never gets a value that
                // was left over from a failed attempt.
                outParams = null;
                return SetLastError(AssemblyErrorCodes.CommunicationError, exf, false);
            }
            catch (Exception ex)
            {
                outParams = null;
                return SetLastError(AssemblyErrorCodes.Unknown, ex, false);
            }
            return (int)AssemblyErrorCodes.Success;
        }


        /// <summary>
        /// Recreate communication in case of faulte
        /// </summary>
        private bool ReopenChanel()
        {
            // The caller's IsThrowException setting is saved and restored on both exit paths; it
            // is off only while the faulted channel is closed and is on again for the reconnect.
            bool isThrow = IsThrowException;
            IsThrowException = false;
            try
            {
                _status = ConnectionStatus.NotConnected;
                CloseChannel(_communicationChannel);
                IsThrowException = true;
                DisposeCommunicationObject();
                // A true result means only that the reconnect ran without throwing. The new status
                // can still be NotConnected if the server did not confirm.
                ExecuteCreateConnectionToServer();
            }
            catch (Exception ex)
            {
                SetLastError(AssemblyErrorCodes.ErrorReOpenCommunicationChannel, ex, false);
                IsThrowException = isThrow;
                return false;
            }
            IsThrowException = isThrow;
            return true;
        }

        /// <summary>
        /// Close channel
        /// </summary>
        private void CloseChannel<T>(T serviceChannel) where T : class, ICommunicationObject
        {
            // The generic method accepts any ICommunicationObject; in this class it is always
            // given the channel factory.
            try
            {
                if (serviceChannel != null)
                {
                    // Catch possible time-out exception.
                    // This happens when life expectancy of contextId has expired.
                    Thread.Sleep(1);
                    // If Close throws, the object is aborted so it does not stay half-closed, and
                    // the status drops to NotConnected whichever exception occurred.
                    serviceChannel.Close();
                }
            }
            catch (TimeoutException)
            {
                if (serviceChannel != null)
                    serviceChannel.Abort();
                _status = ConnectionStatus.NotConnected;
                SetLastError(AssemblyErrorCodes.CommunicationTimedOut, false);
            }
            catch (Exception ex)
            {
                if (serviceChannel != null)
                    serviceChannel.Abort();
                _status = ConnectionStatus.NotConnected;
                SetLastError(AssemblyErrorCodes.CannotCloseCommunicationChannel, ex, false);
            }
        }

        /// <summary>
        /// channelFactory_Faulted
        /// </summary>
        private void mChannelFactory_Faulted(object sender, EventArgs e)
        {
            // A faulted factory marks the client as not connected, which makes AutomationClient
            // reconnect before its next command.
            _status = ConnectionStatus.NotConnected;
        }

        /// <summary>
        /// channelFactory_Closing
        /// </summary>
        private void mChannelFactory_Closing(object sender, EventArgs e)
        {
            _status = ConnectionStatus.NotConnected;
        }

        /// <summary>
        /// Disconnect to server
        /// </summary>
        public void DisconnectFromServer()
        {
            // The Disconnecting check stops re-entry, for example when closing the factory raises
            // Closing while a disconnect is already under way.
            if (_status == ConnectionStatus.NotConnected ||
                _status == ConnectionStatus.Disconnecting)
                return;
            try
            {
                _status = ConnectionStatus.Disconnecting;
                // The server is told to disconnect only when the factory is open or opening and a
                // proxy exists; otherwise the finally block just tears the channel down.
                if ((_communicationChannel != null) && ((_communicationChannel.State == CommunicationState.Opened) || (_communicationChannel.State == CommunicationState.Opening)))
                {
                    if (_automationService != null)
                    {
                        _eventDisconnect.Reset();
                        _automationService.DisconnectFromServer();
                        // The wait result is ignored, so after 60 seconds without a NotConnected
                        // status from the server the teardown goes ahead anyway.
                        _eventDisconnect.WaitOne(c_disconnectTimeOut);
                        _status = ConnectionStatus.NotConnected;
                    }
                }
            }
            catch (CommunicationException fex)
            {
                _status = ConnectionStatus.NotConnected;
                SetLastError(AssemblyErrorCodes.CommunicationError, fex, false);
            }
            catch (Exception exception)
            {
                _status = ConnectionStatus.NotConnected;
                SetLastError(AssemblyErrorCodes.ErrorOnDisconnectFromServer, exception, false);
            }
            finally
            {
                // The finally block runs on every path, so the status ends as NotConnected and
                // both the factory and the proxy end as null, whether or not the server answered.
                _status = ConnectionStatus.NotConnected;
                CloseChannel(_communicationChannel);
                DisposeCommunicationObject();
                _communicationChannel = null;
            }
        }

        /// <summary>
        /// Close communication channel
        /// </summary>
        private void DisposeCommunicationObject()
        {
            if (_communicationChannel != null)
            {
                try
                {
                    // A factory that is created, faulted or already closed is not closed again
                    // here; it is only detached and dropped.
                    if ((_communicationChannel.State == CommunicationState.Opened) || (_communicationChannel.State == CommunicationState.Opening))
                    {
                        CloseChannel(_communicationChannel);
                    }
                    // A new delegate built from the same target and method compares equal to the
                    // one added in ExecuteCreateConnectionToServer, so the handler really is
                    // removed.
                    _communicationChannel.Closing -= new EventHandler(mChannelFactory_Closing);
                    _communicationChannel.Faulted -= new EventHandler(mChannelFactory_Faulted);
                    _communicationChannel = null;
                    _automationService = null;
                }
                catch (Exception exception)
                {
                    // This is the only SetLastError call in the class that passes true instead of
                    // false.
                    SetLastError(AssemblyErrorCodes.CannotCloseCommunicationChannel, exception, true);
                }
            }
        }

        #region IDisposable Members

        /// <summary>
        /// Dispose
        /// </summary>
        public void Dispose()
        {
            // Throwing is switched off for the whole teardown and the previous setting is restored
            // afterwards, so Dispose reports failures through SetLastError and does not raise
            // them.
            bool bCashThrowException = IsThrowException;
            IsThrowException = false;
            try
            {
                DisconnectFromServer();

                if (EventConnect != null)
                {
                    EventConnect -= ExecuteCreateConnectionToServer;
                }

                if (EventDisconnectFromServer != null)
                {
                    EventDisconnectFromServer -= DisconnectFromServer;
                }
            }
            catch (Exception exception)
            {
                SetLastError(AssemblyErrorCodes.ErrorDisposeCommunicationObject, exception, false);
            }
            IsThrowException = bCashThrowException;
        }

        #endregion

        #region IAutomationNotification Members

        public void ServerStatus(ServerStatus status)
        {
            // Only Connected and NotConnected end a waiting handshake; any other status, and a
            // null status, is ignored.
            if (status == null)
                return;
            switch (status.ConnectionStatus)
            {
                case ConnectionStatus.Connected:
                    _eventConnected.Set();
                    break;
                case ConnectionStatus.NotConnected:
                    _eventDisconnect.Set();
                    break;
            }
        }

        public void ErrorNotification(ErrorInfo error)
        {
            // The server's error callback is forwarded as is; in AutomationClient the target is
            // the client itself, which raises EventServerError.
            _instrumentNotification.Error(error);
        }

        public bool CommandResponse(CommandResponseParams commandResponse)
        {
            // The return value tells the server whether the command response was taken; it is
            // false when there is no notification target, and otherwise it is whatever the target
            // returns.
            return _instrumentNotification != null && _instrumentNotification.CommandResponse(commandResponse);
        }

        public bool ServerRequest(AutomationCommand command)
        {
            return _instrumentNotification != null && _instrumentNotification.ServerRequest(command);
        }

        public void Notification(NotificationInfo command)
        {
            if (_instrumentNotification != null)
                _instrumentNotification.Notification(command);
        }

        #endregion
    }
}
