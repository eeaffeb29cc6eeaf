using GALRARIX.AutomationClient;
using GALRARIX.AutomationInterface;
using GALRARIX.ImageProcessingExtensions;
using GALRARIX.ImagingDeviceInterface;
using System;

namespace GALRARIX.ImageProcessingClient
{
    /// <summary>
    /// Provides methods for sending commands to imaging server and getting back results.
    /// </summary>
    /// <seealso cref="System.IDisposable" />
    internal interface IImagingClientCommunication : IDisposable
    {
        /// <summary>
        /// Requests a new connection to the server.
        /// </summary>
        /// <returns><c>true</c> if new session is connected successfully, <c>false</c> if session already connected.</returns>
        Boolean CreateConnectionToServer();

        /// <summary>
        /// Executes an asynchronous command on imaging server and returns immediately.
        ///  The <see cref="GALRARIX.ImageProcessingClient.IImagingClientCommunication.EventServerCommandResponse" /> fired after command has been completed on the server.
        /// </summary>
        /// <param name="command">The command.</param>
        /// <returns>The value indicating acceptance or rejection of the command on the server.</returns>
        RejectionCode ExecuteCommand(AutomationCommand command);

        /// <summary>
        /// Executes a synchronous command on imaging server.
        /// This call blocks until this  command is  received and executed by the server result of execution is returned as a command out parameters.
        /// </summary>
        /// <param name="command">The command.</param>
        /// <param name="outParams">The command results.</param>
        /// <returns>The value indicating acceptance or rejection of the command on the server.</returns>
        RejectionCode ExecuteCommandWithResponse(AutomationCommand command, out CommandOutParams outParams);

        /// <summary>
        /// Close connection to a server
        /// </summary>
        void CloseConnection();

        /// <summary>
        /// Fires when experiment command request is received from the server.
        /// </summary>
        event EventHandler<ImagingServerCommandArgs> EventExperimentRequest;

        /// <summary>
        /// Fires when error is received from the server.
        /// </summary>
        event EventHandler<ErrorInfoEventArgs> EventError;

        /// <summary>
        /// Fires when results of the command execution are available.
        /// </summary>
        event EventHandler<CommandResponseEventArgs> EventServerCommandResponse;

        /// <summary>
        /// Fires when command request is received from the server.
        /// </summary>
        event EventHandler<CommandEventArgs> EventServerRequest;

        /// <summary>
        /// Fires when a notification of changes happened in the system
        /// </summary>
        event EventHandler<NotificationInfoEventArgs> EventServerNotification;
    }
}
