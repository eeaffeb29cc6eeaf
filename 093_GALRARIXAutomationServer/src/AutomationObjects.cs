/*
 * Defines the shared connection-state values and the event argument types that carry commands,
 * command responses, errors and notifications between the server notification interface and the
 * WCF service. Each subclass of AutomationEventArgs passes its own fixed AutomationEventType to
 * the protected base constructor, so a handler can tell the kind of event from EventType alone.
 * The service's handlers unwrap Command, Response, Error or Notification and forward it to the
 * client callback.
 */
using GALRARIX.AutomationInterface;
using System;

namespace GALRARIX.AutomationServer
{
    #region "Server states"
    /// <summary>
    /// Holds one shared ServerStatus per ConnectionStatus; AutomationService assigns these
    /// instances to its connection state and checks it against ServerState.Connected.
    /// </summary>
    public static class ServerState
    {
        public static readonly ServerStatus Connected = new ServerStatus (ConnectionStatus.Connected);
        public static readonly ServerStatus NotConnected = new ServerStatus (ConnectionStatus.NotConnected);
        public static readonly ServerStatus Error = new ServerStatus (ConnectionStatus.Error);
        public static readonly ServerStatus Connecting = new ServerStatus (ConnectionStatus.Connecting);
        public static readonly ServerStatus Disconnecting = new ServerStatus (ConnectionStatus.Disconnecting);
    }
    #endregion

    /// <summary> 
    /// Base delegate class responsible for passing information to service clients.
    /// </summary>
    public class AutomationEventArgs : EventArgs
    {
        public enum AutomationEventType
        {
            AutomationCommand,
            CommandResponse,
            ServiceError,
            ServiceNotification,
        }
        public AutomationEventType EventType { get; protected set; }
        /// <summary>
        /// Protected, so only subclasses create it, and each one sets EventType once through this
        /// constructor.
        /// </summary>
        protected AutomationEventArgs(AutomationEventType eventType)
        {
            this.EventType = eventType;
        }
    }
    /// <summary> 
    /// Command Event Arguments
    /// </summary>
    public class AutomationCommandArgs : AutomationEventArgs
    {
        public AutomationCommandArgs(AutomationCommand command)
            : base(AutomationEventType.AutomationCommand)
        {
            this.Command = command;
        }

        public AutomationCommand Command { get; protected set; }
    }
    /// <summary> 
    /// Command response event arguments
    /// </summary>
    public class CommandResponseArgs : AutomationEventArgs
    {
        public CommandResponseArgs(CommandResponseParams response)
            : base(AutomationEventType.CommandResponse)
        {
            this.Response = response;
        }

        public CommandResponseParams Response { get; protected set; }
    }

    /// <summary> 
    /// Adapter starting connection
    /// </summary>
    public class ConnectedCommandArgs : EventArgs
    {
        /// <summary>
        /// Unlike the other argument types, this one and DisconnectedCommandArgs derive from
        /// EventArgs directly and carry no data or EventType.
        /// </summary>
        public ConnectedCommandArgs()
        {

        }

    }
    /// <summary> 
    /// Adapter  disconnection (Supplied by adapter)
    /// </summary>
    public class DisconnectedCommandArgs : EventArgs
    {
        public DisconnectedCommandArgs()
        {

        }
    }
    /// <summary> 
    /// Service error event arguments
    /// </summary>
    public class ServiceErrorArgs : AutomationEventArgs
    {
        /// <summary>
        /// A public field, so unlike Command and Response it can be replaced after construction;
        /// the same holds for Notification below.
        /// </summary>
        public ErrorInfo Error;
        public ServiceErrorArgs(ErrorInfo error)
            : base(AutomationEventType.ServiceError)
        {
            this.Error = error;
        }
    }
    /// <summary> 
    /// Service notification event arguments
    /// </summary>
    public class ServiceNotificationArgs : AutomationEventArgs
    {
        public NotificationInfo Notification;
        public ServiceNotificationArgs(NotificationInfo notification)
            : base(AutomationEventType.ServiceNotification)
        {
            this.Notification = notification;
        }
    }

}
