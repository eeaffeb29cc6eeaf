/*
 * Defines notifications built on NotificationInfo. ImagingNotification records a type tag that
 * only its protected constructor sets. Each subclass fixes that tag and adds its own payload: a
 * system state parameter object or a warning text.
 */
using System.Runtime.Serialization;
using GALRARIX.AutomationInterface;
using GALRARIX.AutomationUtility;
using GALRARIX.ImagingDeviceInterface;

namespace GALRARIX.ImageProcessingExtensions
{
    /// <summary>
    /// There are no explicit values, so InstrumentState is 0 and is also what an unset
    /// NotificationType reads as. Adding members anywhere but the end shifts the numbers.
    /// </summary>
    [MDWCFKnownType(ContractName="IAutomationService")]
    [DataContract(Namespace="GALRARIX.AutomationInterface")]
    public enum ImagingNotificationType
    {
        [EnumMember]
        InstrumentState,
        [EnumMember]
        Warning,
    }

    [MDWCFKnownType(ContractName = "IAutomationService")]
    [DataContract(Namespace = "GALRARIX.AutomationInterface")]
    [KnownType(typeof(NotificationInfo))]
    public class ImagingNotification : NotificationInfo
    {
        [DataMember]
        public ImagingNotificationType NotificationType { get; protected set; }

        protected ImagingNotification(ImagingNotificationType notificationType)
        {
            NotificationType = notificationType;
        }
    }

    [MDWCFKnownType(ContractName = "IAutomationService")]
    [DataContract(Namespace="GALRARIX.AutomationInterface")]
    [KnownType(typeof(ImagingNotification))]
    public class ImagingSystemState : ImagingNotification
    {
        [DataMember]
        public ImagingSystemStateParams CommandParams;
        public ImagingSystemState(ImagingSystemStateParams commandParams)
            : base (ImagingNotificationType.InstrumentState)
        {
            CommandParams = commandParams;
        }

        /// <summary>
        /// Yields "Status: " followed by the InstrumentState text. It throws NullReferenceException
        /// if CommandParams is null.
        /// </summary>
        public override string ToString()
        {
            string retVal = "Status: " + CommandParams.InstrumentState.ToString();
            return retVal;
        }
    }

    [MDWCFKnownType(ContractName = "IAutomationService")]
    [DataContract(Namespace="GALRARIX.AutomationInterface")]
    [KnownType(typeof(ImagingNotification))]
    public class ImagingWarning : ImagingNotification
    {
        [DataMember]
        public string Message { get; set; }

        /// <summary>
        /// Stores the message as given, including null or empty text.
        /// </summary>
        public ImagingWarning(string warningMsg)
            : base(ImagingNotificationType.Warning)
        {
            Message = warningMsg;
        }
    }
}
