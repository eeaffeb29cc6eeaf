using GALRARIX.ImageProcessingExtensions;
using GALRARIX.ImagingDeviceInterface;

namespace GALRARIX.ImageProcessingServer
{
    /// <summary>
    /// Represents notifications made by the Server to the client
    /// </summary>
    public class ImageServerRemoteNotificationArgs : RemoteNotificationArgs
    {
        /// <summary>
        /// A list of all the possible notifications that can be made from the server to the client.
        /// </summary>
        public enum NotificationType
        {
            /// <summary>
            /// Client action required
            /// </summary>
            ClientActionRequired,
        }

        /// <summary>
        /// Notification reason
        /// </summary>
        public NotificationType Notification
        {
            get;
            protected set;
        }

        /// <summary>
        /// The type of event that triggered the Automation notification.
        /// Automation events are non-cyclic events that get triggered once.
        /// </summary>
        public GALRARIX.AutomationServer.AutomationEventArgs.AutomationEventType EventType
        {
            get;
            protected set;
        }

        /// <summary>
        /// Constructor
        /// </summary>
        /// <param name="type">Notification type</param>
        protected ImageServerRemoteNotificationArgs(NotificationType type)
        {
            // Notification and EventType are set once here and never change afterwards, because
            // derived classes only set other properties.
            Notification = type;
            // Both branches yield ClientActionRequired, so EventType is always
            // ClientActionRequired, whatever the notification type.
            EventType = type == NotificationType.ClientActionRequired ? GALRARIX.AutomationServer.AutomationEventArgs.AutomationEventType.ServiceNotification : GALRARIX.AutomationServer.AutomationEventArgs.AutomationEventType.ServiceNotification;
        }
    }

    /// <summary>
    /// Class that represents event args of type ClientActionRequire
    /// It contains RequestType and ImagingServeComamnd that client can request
    /// </summary>
    public class ClientActionRequest : ImageServerRemoteNotificationArgs
    {
        /// <summary>
        /// An enumeration of possible ClientActionRequired types.
        /// </summary>
        public enum RequestType
        {
            /// <summary>
            /// These values describe why the client has to act. They travel with the command in
            /// ClientActionRequest.
            /// </summary>
            AcquireImage,
            ProcessSettings,
            DatasetAcquired
        }

        /// <summary>
        /// The reason why the remote action is required.
        /// </summary>
        public RequestType Request
        {
            // This is set only by the constructor, so a given request never changes its reason
            // after it is sent.
            get;
            protected set;
        }

        /// <summary>
        /// Imaging server command associated with this action
        /// </summary>
        public ImagingServerCommand Command
        {
            // The command is stored exactly as passed, including null. This class does not check
            // it against the request type.
            get;
            protected set;
        }
        /// <summary>
        /// Class constructor
        /// </summary>
        /// <param name="requestType"></param>
        public ClientActionRequest(RequestType requestType, ImagingServerCommand command)
            : base(ImageServerRemoteNotificationArgs.NotificationType.ClientActionRequired)
        {
            // The base constructor has already fixed the notification as ClientActionRequired, so
            // only the request-specific fields are set here.
            Request = requestType;
            Command = command;
        }
    }
}
