/*
 * Wraps an ImagingCommandResponseParams in a CommandResponseParams. The KnownType list lets the
 * data contract serializer resolve ImagingCommandDataParams and ImagingCommandStateParams where a
 * declared base type is expected.
 */
using System.Runtime.Serialization;
using GALRARIX.AutomationInterface;
using GALRARIX.AutomationUtility;
using GALRARIX.ImagingDeviceInterface;

namespace GALRARIX.ImageProcessingExtensions
{
    [MDWCFKnownType(ContractName="IAutomationService")]
    [KnownType(typeof(CommandResponseParams))]
    [KnownType(typeof(CommandParams))]
    [KnownType(typeof(ImagingCommandDataParams))]
    [KnownType(typeof(ImagingCommandStateParams))]
    [DataContract(Namespace="GALRARIX.AutomationInterface")]

    public class ImagingCommandResponse : CommandResponseParams
    {
        [DataMember]
        public ImagingCommandResponseParams CommandParams;

        public ImagingCommandResponse(ImagingCommandResponseParams commandParams)
        {
            CommandParams = commandParams;
        }
    }

}
