/*
 * Defines the WCF contracts a client uses to drive an automation service: four serializable
 * message types, a request-reply service contract, and a callback contract the service calls back
 * through. A client sends work with SendCommand and calls ConnectNotifications and
 * ClientDisconnection on the service. The service reports back through IAutomationNotification
 * with one-way calls such as CommandComplete and InstrumentStateChanged. None of the message types
 * declares data members, so their content travels only through ExtensionData.
 */
namespace SoftMaxPro.AutomationInterface {
    using System.Runtime.Serialization;
    
    
    /// <summary>
    /// With no DataMember fields, every element the serializer reads is kept in ExtensionData
    /// instead of being dropped, and is written back out when the object is serialized again.
    /// </summary>
    [System.Runtime.Serialization.DataContractAttribute(Namespace="SoftMaxPro.AutomationInterface")]
    public class AutomationCommand : object, System.Runtime.Serialization.IExtensibleDataObject {
        /// <summary>
        /// Stays null until a deserializer fills it or a caller assigns it.
        /// </summary>
        private System.Runtime.Serialization.ExtensionDataObject extensionDataObject_value;
        public System.Runtime.Serialization.ExtensionDataObject ExtensionData {
            get {
                return this.extensionDataObject_value;
            }
            set {
                this.extensionDataObject_value = value;
            }
        }
    }
    
    [System.Runtime.Serialization.DataContractAttribute(Namespace="SoftMaxPro.AutomationInterface")]
    public class InstrumentData : object, System.Runtime.Serialization.IExtensibleDataObject {
        private System.Runtime.Serialization.ExtensionDataObject extensionDataObject_value;
        public System.Runtime.Serialization.ExtensionDataObject ExtensionData {
            get {
                return this.extensionDataObject_value;
            }
            set {
                this.extensionDataObject_value = value;
            }
        }
    }
    
    [System.Runtime.Serialization.DataContractAttribute(Namespace="SoftMaxPro.AutomationInterface")]
    public class InstrumentStatus : object, System.Runtime.Serialization.IExtensibleDataObject {
        private System.Runtime.Serialization.ExtensionDataObject extensionDataObject_value;
        public System.Runtime.Serialization.ExtensionDataObject ExtensionData {
            get {
                return this.extensionDataObject_value;
            }
            set {
                this.extensionDataObject_value = value;
            }
        }
    }
    
    [System.Runtime.Serialization.DataContractAttribute(Namespace="SoftMaxPro.AutomationInterface")]
    public class ErrorInfo : object, System.Runtime.Serialization.IExtensibleDataObject {
        private System.Runtime.Serialization.ExtensionDataObject extensionDataObject_value;
        public System.Runtime.Serialization.ExtensionDataObject ExtensionData {
            get {
                return this.extensionDataObject_value;
            }
            set {
                this.extensionDataObject_value = value;
            }
        }
    }
}
namespace SoftMaxPro.AutomationInterface {
    public interface IAutomationNotification {
        
        /// <summary>
        /// IsOneWay lets the service send without waiting for a reply, so it never sees the
        /// client's exceptions; such operations must return void.
        /// </summary>
        [System.ServiceModel.OperationContractAttribute(IsOneWay=true)]
        void InstrumentStateChanged(SoftMaxPro.AutomationInterface.InstrumentStatus status);
        
        [System.ServiceModel.OperationContractAttribute(IsOneWay=true)]
        void ApplicationError(SoftMaxPro.AutomationInterface.ErrorInfo error);
        
        [System.ServiceModel.OperationContractAttribute(IsOneWay=true)]
        void ShuttingDownCallback();
        
        [System.ServiceModel.OperationContractAttribute(IsOneWay=true)]
        void CommandComplete(int queueID, bool queueEmpty, int commandID, SoftMaxPro.AutomationInterface.InstrumentData data);
    }
    
    /// <summary>
    /// CallbackContract makes this a duplex contract, so it needs a binding that supports
    /// callbacks, and the client must supply an IAutomationNotification implementation.
    /// </summary>
    [System.ServiceModel.ServiceContractAttribute(Namespace="GALRARIX.DC.Services", CallbackContract=typeof(IAutomationNotification))]
    public interface IAutomationService {
        
        /// <summary>
        /// A request-reply call, so the client blocks until the int arrives or a fault is raised.
        /// </summary>
        [System.ServiceModel.OperationContractAttribute()]
        int SendCommand(SoftMaxPro.AutomationInterface.AutomationCommand command);
        
        [System.ServiceModel.OperationContractAttribute()]
        void ConnectNotifications();
        
        [System.ServiceModel.OperationContractAttribute()]
        void ClientDisconnection();
    }
}
