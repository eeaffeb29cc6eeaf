using System;
using GALRARIX.AutomationInterface;

namespace GALRARIX.AutomationClient
{
    /// <summary>
    /// Server request event data.
    /// </summary>
    public class ServerRequestEventArgs : EventArgs
    {
        /// <summary>
        /// Only this class and derived classes can set the command, so handlers receive it
        /// read-only.
        /// </summary>
        public AutomationCommand Command { get; protected set; }

        /// <summary>
        /// Constructor.
        /// </summary>
        /// <param name="command"></param>
        public ServerRequestEventArgs(AutomationCommand command)
        {
            // The command is stored as passed, including null; no copy is made here.
            Command = command;
        }
    }

    /// <summary>
    /// Error event data.
    /// </summary>
    public class ErrorInfoEventArgs : EventArgs
    {
        /// <summary>
        /// Error object
        /// </summary>
        public ErrorInfo Error { get; protected set; }

        /// <summary>
        /// Constructor.
        /// </summary>
        /// <param name="error">
        /// Error object.
        /// </param>
        public ErrorInfoEventArgs(ErrorInfo error)
        {
            // The error object is stored as passed; handlers share the same instance the server
            // callback delivered.
            Error = error;
        }
    }

    /// <summary>
    /// Notification event data.
    /// </summary>
    public class NotificationInfoEventArgs : EventArgs
    {
        /// <summary>
        /// Notification Info
        /// </summary>
        public NotificationInfo Notification { get; protected set; }

        /// <summary>
        /// Constructor.
        /// </summary>
        /// <param name="notification">Notification Info</param> 
        public NotificationInfoEventArgs(NotificationInfo notification)
        {
            // Null is not rejected; handlers must allow for a missing notification.
            Notification = notification;
        }
    }

    /// <summary>
    /// Command response event data
    /// </summary>
    public class CommandResponseEventArgs : EventArgs
    {
        /// <summary>
        /// Return Response Command
        /// </summary>
        public CommandResponseParams Response { get; protected set; }

        /// <summary>
        /// Constructor.
        /// </summary>
        /// <param name="response">Response</param>
        public CommandResponseEventArgs(CommandResponseParams response)
        {
            // The response is stored as passed, so handlers see the same instance the server
            // callback delivered.
            Response = response;
        }
    }

    /// <summary>
    /// Server request event data.
    /// </summary>
    public class CommandEventArgs : EventArgs
    {
        /// <summary>
        /// Command
        /// </summary>
        public AutomationCommand Command { get; protected set; }

        /// <summary>
        /// Constructor.
        /// </summary>
        /// <param name="command">Command</param>
        public CommandEventArgs(AutomationCommand command)
        {
            // Handlers of EventServerRequest receive this type.
            Command = command;
        }
    }
}
