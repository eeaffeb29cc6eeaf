/*
 * Defines the data contracts passed in both directions by IAutomationService and
 * IAutomationNotification, plus two enums. Each class implements IExtensibleDataObject, so members
 * sent by a peer that the type does not declare are kept in ExtensionData and sent again if the
 * object is passed back. Only members marked DataMember are serialized by name; AutomationCommand
 * and CommandOutParams declare none besides the extension store.
 */
using System.ServiceModel;
using System.Runtime.Serialization;


namespace GALRARIX.AutomationInterface
{
    #region ClassDefinition

    [DataContract(Namespace = "GALRARIX.AutomationInterface")]
    public class CommandResponseParams : IExtensibleDataObject
    {
        /// <summary>
        /// Holds unknown members read during deserialization; stays null on an object built
        /// locally.
        /// </summary>
        private ExtensionDataObject _extensionDataObjectValue;
        public ExtensionDataObject ExtensionData
        {
            get { return _extensionDataObjectValue; }
            set { _extensionDataObjectValue = value; }
        }

        /// <summary>
        /// The command this response refers to, sent whole with its own extension data.
        /// </summary>
        [DataMember]
        public AutomationCommand Command;
    }

    [DataContract(Namespace = "GALRARIX.AutomationInterface")]
    public class CommandOutParams: IExtensibleDataObject
    {
        private ExtensionDataObject _extensionDataObjectValue;
        public ExtensionDataObject ExtensionData
        {
            get { return _extensionDataObjectValue; }
            set { _extensionDataObjectValue = value; }
        }
    }

    [DataContract(Namespace = "GALRARIX.AutomationInterface")]
    public class AutomationCommand : IExtensibleDataObject
    {
        private ExtensionDataObject _extensionDataObjectValue;
        public ExtensionDataObject ExtensionData
        {
            get { return _extensionDataObjectValue; }
            set { _extensionDataObjectValue = value; }
        }
    }

    [DataContract(Namespace = "GALRARIX.AutomationInterface")]
    public class ServerStatus : IExtensibleDataObject
    {
        private ExtensionDataObject _extensionDataObjectValue;
        public ExtensionDataObject ExtensionData
        {
            get { return _extensionDataObjectValue; }
            set { _extensionDataObjectValue = value; }
        }

        /// <summary>
        /// The setter is protected, so outside code sets the status only through the constructor or
        /// a derived class.
        /// </summary>
        [DataMember]
        public ConnectionStatus ConnectionStatus { get; protected set; }

        public ServerStatus(ConnectionStatus connectionStatus)
        {
            ConnectionStatus = connectionStatus;
        }
    }

    [DataContract(Namespace = "GALRARIX.AutomationInterface")]
    public class ErrorInfo : IExtensibleDataObject
    {
        private ExtensionDataObject extensionDataObject_value;
        public ExtensionDataObject ExtensionData
        {
            get { return extensionDataObject_value; }
            set { extensionDataObject_value = value; }
        }

        [DataMember]
        public string ErrorMsg;

        public ErrorInfo(string msg)
        {
            ErrorMsg = msg;
        }
    }

    [DataContract(Namespace = "GALRARIX.AutomationInterface")]
    public class NotificationInfo : IExtensibleDataObject
    {
        private ExtensionDataObject _extensionDataObjectValue;
        public ExtensionDataObject ExtensionData
        {
            get { return _extensionDataObjectValue; }
            set { _extensionDataObjectValue = value; }
        }

        /// <summary>
        /// Text of the notification, serialized under the name ErrorMsg like the field in
        /// ErrorInfo.
        /// </summary>
        [DataMember]
        public string ErrorMsg;
    }
    #endregion

    #region DataContractsDefinition

    [DataContract(Namespace = "GALRARIX.AutomationInterface")]
    public enum ConnectionStatus
    {
        /// <summary>
        /// EnumMember makes values travel on the wire as their names, so the numbers here matter
        /// only in code that casts the enum to int.
        /// </summary>
        [EnumMember]
        NotConnected = 1,
        [EnumMember]
        Connected = 0,
        [EnumMember]
        Error = -1,
        [EnumMember]
        Connecting = 2,
        [EnumMember]
        Disconnecting = 2
    };

    [DataContract(Namespace = "GALRARIX.AutomationInterface")]
    public enum ErrorCode
    {
        /// <summary>
        /// Error is 0, the default of an unset ErrorCode, so an uninitialized value reads as Error.
        /// </summary>
        [EnumMember]
        Error = 0,
        [EnumMember]
        Success = 1
    }

    #endregion
}
