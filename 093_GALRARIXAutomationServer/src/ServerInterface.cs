using GALRARIX.AutomationInterface;

// Automation service interface

namespace GALRARIX.AutomationServer
{
    /// <summary>
    /// Automation Sever State
    /// </summary>
    public enum ECallbackType
    {
        /// <summary>
        /// Callback kinds a client may be told about.
        /// </summary>
        Connect,
        Disconnect,
        NeedPlate,
        StateChanged,
        Error,
        Warning
    }

    /// <summary> 
    /// delegate for complex connections
    /// </summary>
    public delegate bool ConnectionDelegate();

    /// <summary> 
    /// delegate for server request method (Runs a component local method for operation).
    /// </summary>
    public delegate int ServerRequestDelegate(AutomationCommandArgs automationCommand);

    /// <summary> 
    /// delegate for broadcasting an automation operation response (command response)
    /// </summary>
    public delegate int CommandResponseDelegate(CommandResponseArgs command);

    /// <summary> 
    /// delegate for broadcasting a server error
    /// </summary>
    public delegate void ServiceErrorDelegate(ServiceErrorArgs error);

    /// <summary> 
    /// delegate for broadcasting a server notification
    /// </summary>
    public delegate void ServiceNotificationDelegate(ServiceNotificationArgs notification);

    /// <summary>
    /// Removing singleton - use a callback to send connect and disconnect
    /// </summary>
    public interface IServerNotifications
    {
        /// <summary>
        /// The int result follows SendCommand: 0 for success, -1 for failure.
        /// </summary>
        event CommandResponseDelegate EventCommandResponse; // Response delegate to a server initiated command back to the client - send response 
        /// <summary>
        /// AutomationService answers with false when it holds no live client callback.
        /// </summary>
        event ConnectionDelegate EventDisconnected;             // Connect / Disconnect client requests
        /// <summary>
        /// The raiser gets 0 when the client ran the command and -1 otherwise.
        /// </summary>
        event ServerRequestDelegate EventServerRequest;         // Request to our local component to carry out the server client command
        event ServiceErrorDelegate EventError;                  // Automation Error
        event ServiceNotificationDelegate EventNotification;    // Automation Notification

        /// <summary>
        /// Called from ConnectToServer; returning false stops the local connect and the Connected
        /// broadcast.
        /// </summary>
        bool DoConnect(); // Connect request: reply with true if the server is ready
        /// <summary>
        /// Called before the service tears down its own callback state.
        /// </summary>
        bool ClientDisconnected();  // Client is disconnecting
        /// <summary>
        /// The returned value is passed to the client unchanged as the SendCommand result.
        /// </summary>
        int DoCommand(AutomationCommand command); // Send a command to our local component to handle
        int DoCommandWithResponse(AutomationCommand command, out CommandOutParams outParams); // Send a command to our local component to handle with a response

        void SetError(ErrorInfo error);  // Set an error to return to the result
    }
}
