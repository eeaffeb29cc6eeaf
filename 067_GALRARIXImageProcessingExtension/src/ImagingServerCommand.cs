/*
 * Defines serializable command messages tagged with ImagingServerCommandType. ImagingServerCommand
 * holds the tag behind a protected setter. Each subclass fixes that tag in its constructor and
 * exposes one typed parameter object, also behind a protected setter. Unlike the client commands,
 * neither tag nor payload can be changed by outside code after construction. Both remain
 * DataMembers that the data contract serializer fills when reading a message.
 */
using System.Runtime.Serialization;
using GALRARIX.AutomationInterface;
using GALRARIX.ImagingDeviceInterface;
using GALRARIX.AutomationUtility;

namespace GALRARIX.ImageProcessingExtensions
{
    [MDWCFKnownType(ContractName="IAutomationService")]
    [KnownType(typeof(AutomationCommand))]
    [DataContract(Namespace="GALRARIX.AutomationInterface")]
    public class ImagingServerCommand : AutomationCommand
    {
        [DataMember]
        public ImagingServerCommandType Command { get; protected set; }

        public ImagingServerCommand(ImagingServerCommandType command)
        {
            Command = command;
        }
    }

    /// <summary>
    /// There are no explicit values: ExperimentDone is 0 and ImageResults is 4, so ExperimentDone
    /// is also what an unset Command reads as. New members belong at the end to keep existing
    /// numbers.
    /// </summary>
    [DataContract(Namespace="GALRARIX.AutomationInterface")]
    public enum ImagingServerCommandType
    {
        [EnumMember]
        ExperimentDone,
        [EnumMember]
        AcquireImage,
        [EnumMember]
        ExperimentSettings,
        [EnumMember]
        DatasetResults,
        [EnumMember]
        ImageResults
    }

    [MDWCFKnownType(ContractName = "IAutomationService")]
    [DataContract(Namespace = "GALRARIX.AutomationInterface")]
    [KnownType(typeof(AutomationCommand))]
    public class DatasetCreated : ImagingServerCommand
    {
        [DataMember]
        public DatasetProcessingDataParams CommandParams {get; protected set;}

        /// <summary>
        /// Tagged DatasetResults, not a tag named after the class.
        /// </summary>
        public DatasetCreated(DatasetProcessingDataParams commandParams)
            : base (ImagingServerCommandType.DatasetResults)
        {
            CommandParams = commandParams;
        }
    }

    [MDWCFKnownType(ContractName = "IAutomationService")]
    [DataContract(Namespace = "GALRARIX.AutomationInterface")]
    [KnownType(typeof(AutomationCommand))]
    public class ExperimentDone : ImagingServerCommand
    {
        [DataMember]
        public CreateExperimentParams CommandParams {get; protected set; }

        /// <summary>
        /// Carries the same CreateExperimentParams type that the client CreateExperiment command
        /// sends.
        /// </summary>
        public ExperimentDone(CreateExperimentParams commandParams)
            : base (ImagingServerCommandType.ExperimentDone)
        {
            CommandParams = commandParams;
        }
    }

    [MDWCFKnownType(ContractName="IAutomationService")]
    [DataContract(Namespace="GALRARIX.AutomationInterface")]
    [KnownType(typeof(AutomationCommand))]
    public class ImageResult : ImagingServerCommand
    {
        [DataMember]
        public ProcessImageParams CommandParams {get; protected set; }

        /// <summary>
        /// Tagged ImageResults, and its payload is ProcessImageParams.
        /// </summary>
        public ImageResult(ProcessImageParams commandParams)
            : base(ImagingServerCommandType.ImageResults)
        {
            CommandParams = commandParams;
        }

    }

    [MDWCFKnownType(ContractName="IAutomationService")]
    [DataContract(Namespace="GALRARIX.AutomationInterface")]
    [KnownType(typeof(AutomationCommand))]
    public class AcquireImage : ImagingServerCommand
    {
        [DataMember]
        public AcquireImageParams CommandParams { get; protected set; }
        /// <summary>
        /// Stores the parameters without checks, so a null payload is serialized as null.
        /// </summary>
        public AcquireImage(AcquireImageParams commandParams)
            : base(ImagingServerCommandType.AcquireImage)
        {
            CommandParams = commandParams;
        }


    }

    [MDWCFKnownType(ContractName = "IAutomationService")]
    [DataContract(Namespace="GALRARIX.AutomationInterface")]
    [KnownType(typeof(AutomationCommand))]
    public class ExperimentSettings : ImagingServerCommand
    {
        [DataMember]
        public ExperimentSettingsParams CommandParams {get; protected set;}
        /// <summary>
        /// ExperimentSettings is both this class's name and the tag it passes.
        /// </summary>
        public ExperimentSettings(ExperimentSettingsParams commandParams)
            : base (ImagingServerCommandType.ExperimentSettings)
        {
            CommandParams = commandParams;
        }
    }
}
