/*
 * Defines serializable command messages built on AutomationCommand. Each ImageClientCommand
 * subclass fixes its ImageProcessingCommandType tag in its constructor and carries one typed
 * parameter object. The OutParamCommandWithDef subclasses carry typed output values and no tag.
 * All types share the GALRARIX.AutomationInterface data contract namespace, so sender and receiver
 * must agree on it and on each DataMember name for fields to round-trip. Commands that share a
 * parameter type can be told apart only by their Command tag: ProcessDataset and
 * RequestDatasetImagesCommand both carry ProcessDatasetParams.
 */
using System.Runtime.Serialization;
using GALRARIX.AutomationInterface;
using GALRARIX.ImagingDeviceInterface;
using GALRARIX.AutomationUtility;

namespace GALRARIX.ImageProcessingExtensions
{
    /// <summary>
    /// The explicit values leave gaps (there is no 5, 7 or 13), so code that casts integers must
    /// not assume a contiguous range. The data contract serializer writes each member by name, so
    /// renaming a member breaks the wire format, while renumbering affects only code that casts.
    /// </summary>
    [DataContract(Namespace = "GALRARIX.AutomationInterface")]
    public enum ImageProcessingCommandType
    {
        /// <summary>
        /// Zero is what an unset Command field reads as. That includes a field missing from an
        /// incoming message, because the data contract serializer does not run constructors.
        /// </summary>
        [EnumMember]
        Unknown = 0,
        [EnumMember]
        Initialize = 1,
        [EnumMember]
        GetState = 2,
        [EnumMember]
        GetSystemStatus = 3,
        [EnumMember]
        GetSystemInfo = 4,
        [EnumMember]
        CreateImageDataset = 6,
        [EnumMember]
        ProcessDataset = 8,
        [EnumMember]
        CreateExperiment = 9,
        [EnumMember]
        StopExperiment = 10,
        [EnumMember]
        ExperimentExists = 11,
        [EnumMember]
        LoadExperiment = 12,
        [EnumMember]
        RequestImage = 14,
        [EnumMember]
        RequestDatasetImages = 15
    }

    [DataContract(Namespace="GALRARIX.AutomationInterface")]
    [MDWCFKnownType(ContractName = "IAutomationService")]
    [KnownType(typeof(AutomationCommand))]
    public class ImageClientCommand : AutomationCommand
    {
        /// <summary>
        /// This is the tag that tells commands apart. It is a public field, so it can be reassigned
        /// after construction and then no longer matches the subclass.
        /// </summary>
        [DataMember]
        public ImageProcessingCommandType Command;

        /// <summary>
        /// Each subclass below passes a fixed tag. A command that needs no parameters, such as
        /// GetStatusCommand, adds nothing beyond this call.
        /// </summary>
        public ImageClientCommand(ImageProcessingCommandType command)
        {
            Command = command;
        }
    }

    [DataContract(Namespace="GALRARIX.AutomationInterface")]
    [MDWCFKnownType(ContractName = "IAutomationService")]
    [KnownType(typeof(AutomationCommand))]
    public class CreateExperiment : ImageClientCommand
    {
        /// <summary>
        /// Stored as given without checks, so a null argument is sent as null.
        /// </summary>
        [DataMember]
        public CreateExperimentParams ExperimentParams;

        public CreateExperiment(CreateExperimentParams commandParams)
            :base (ImageProcessingCommandType.CreateExperiment)
        {
            ExperimentParams = commandParams;
        }
    }

    [MDWCFKnownType(ContractName = "IAutomationService")]
    [KnownType(typeof(CommandOutParams))]
    [DataContract(Namespace="GALRARIX.AutomationInterface")]
    public class OutParamCommandWithDef : CommandOutParams
    {
        /// <summary>
        /// Although protected, this field is serialized, because the data contract serializer
        /// includes non-public members marked DataMember. Every subclass in this file passes null,
        /// so it travels as null beside the subclass's own typed field.
        /// </summary>
        [DataMember]
        protected CommandParams _params;

        public OutParamCommandWithDef(CommandParams commandParamsParams)
        {
            _params = commandParamsParams;
        }
    }

    [MDWCFKnownType(ContractName = "IAutomationService")]
    [KnownType(typeof(OutParamCommandWithDef))]
    [DataContract(Namespace="GALRARIX.AutomationInterface")]
    public class NewDataset : OutParamCommandWithDef
    {
        [DataMember]
        public NewDatasetParams CommandParams;

        /// <summary>
        /// Unlike the ImageClientCommand subclasses, this carries no command tag. Its output lives
        /// in CommandParams rather than the base _params.
        /// </summary>
        public NewDataset(NewDatasetParams commandParams)
            : base (null)
        {
            CommandParams = commandParams;
        }
    }

    [MDWCFKnownType(ContractName = "IAutomationService")]
    [KnownType(typeof(OutParamCommandWithDef))]
    [DataContract(Namespace="GALRARIX.AutomationInterface")]
    public class NewExperiment : OutParamCommandWithDef
    {
        [DataMember]
        public NewExperimentParams CommandParams;

        public NewExperiment(NewExperimentParams commandParams)
            : base (null)
        {
            CommandParams = commandParams;
        }
    }

    [MDWCFKnownType(ContractName="IAutomationService")]
    [KnownType(typeof(OutParamCommandWithDef))]
    [DataContract(Namespace="GALRARIX.AutomationInterface")]
    public class ProcessDataset : ImageClientCommand
    {
        /// <summary>
        /// Shares ProcessDatasetParams with RequestDatasetImagesCommand; only the ProcessDataset
        /// tag distinguishes the two.
        /// </summary>
        [DataMember]
        public ProcessDatasetParams CommandParams;

        public ProcessDataset(ProcessDatasetParams commandParams)
            : base(ImageProcessingCommandType.ProcessDataset)
        {
            CommandParams = commandParams;
        }
    }

    [MDWCFKnownType(ContractName="IAutomationService")]
    [KnownType(typeof(AutomationCommand))]
    [DataContract(Namespace="GALRARIX.AutomationInterface")]
    public class GetStatusCommand : ImageClientCommand
    {
        /// <summary>
        /// Sends the GetState tag, not GetSystemStatus, and adds no data members of its own.
        /// </summary>
        public GetStatusCommand()
            : base(ImageProcessingCommandType.GetState)
        {
        }
    }

    [KnownType(typeof(AutomationCommand))]
    [MDWCFKnownType(ContractName="IAutomationService")]
    [DataContract(Namespace="GALRARIX.AutomationInterface")]
    public class GetSystemStatus : ImageClientCommand
    {
        /// <summary>
        /// The constructor does not set this, so it stays at its default until assigned. As a
        /// DataMember it is serialized with the command whatever its value.
        /// </summary>
        [DataMember]
        public ImagingSystemStatus Status { get; set; }

        public GetSystemStatus()
            : base(ImageProcessingCommandType.GetSystemStatus)
        {
        }
    }

    [MDWCFKnownType(ContractName = "IAutomationService")]
    [DataContract(Namespace="GALRARIX.AutomationInterface")]
    [KnownType(typeof(AutomationCommand))]
    public class GetSystemInfo : ImageClientCommand
    {
        /// <summary>
        /// Like Status on GetSystemStatus, this is left at its default by the constructor.
        /// </summary>
        [DataMember]
        public ImagingSystemInfo Info { get; set; }

        public GetSystemInfo()
            : base(ImageProcessingCommandType.GetSystemInfo)
        {
        }
    }


    [MDWCFKnownType(ContractName = "IAutomationService")]
    [DataContract(Namespace="GALRARIX.AutomationInterface")]
    [KnownType(typeof(AutomationCommand))]
    public class DoesExperimentExistCommand : ImageClientCommand
    {
        [DataMember]
        public NewExperimentParams CommandParams;

        /// <summary>
        /// Uses the ExperimentExists tag with the same NewExperimentParams type as
        /// OpenExperimentCommand, which differs only in sending LoadExperiment.
        /// </summary>
        public DoesExperimentExistCommand(NewExperimentParams commandParams)
            : base(ImageProcessingCommandType.ExperimentExists) 
        {
            CommandParams = commandParams;
        }
    }

    [MDWCFKnownType(ContractName="IAutomationService")]
    [KnownType(typeof(OutParamCommandWithDef))]
    [DataContract(Namespace="GALRARIX.AutomationInterface")]
    public class ExperimentExistsReturn : OutParamCommandWithDef
    {
        [DataMember]
        public ExperimentExistsParams CommandParams;
        public ExperimentExistsReturn(ExperimentExistsParams commandParams)
            : base (null)
        {
            CommandParams = commandParams;
        }
    }

    [MDWCFKnownType(ContractName="IAutomationService")]
    [KnownType(typeof(AutomationCommand))]
    [DataContract(Namespace="GALRARIX.AutomationInterface")]
    public class OpenExperimentCommand : ImageClientCommand
    {
        [DataMember]
        public NewExperimentParams CommandParams;
        public OpenExperimentCommand(NewExperimentParams commandParams)
            : base(ImageProcessingCommandType.LoadExperiment)
        {
            CommandParams = commandParams;
        }
    }

    [MDWCFKnownType(ContractName="IAutomationService")]
    [KnownType(typeof(OutParamCommandWithDef))]
    [DataContract(Namespace="GALRARIX.AutomationInterface")]
    public class OpenExperimentReturnVal : OutParamCommandWithDef
    {
        [DataMember]
        public OpenExperimentParams CommandParams;

        public OpenExperimentReturnVal(OpenExperimentParams commandParams)
            : base (null)
        {
            CommandParams = commandParams;
        }
    }

    [MDWCFKnownType(ContractName="IAutomationService")]
    [KnownType(typeof(AutomationCommand))]
    [DataContract(Namespace="GALRARIX.AutomationInterface")]
    public class RequestImageCommand : ImageClientCommand
    {
        [DataMember]
        public RequestImageParams CommandParams;
        public RequestImageCommand(RequestImageParams commandParams)
            : base (ImageProcessingCommandType.RequestImage)
        {
            CommandParams = commandParams;
        }
    }

    [MDWCFKnownType(ContractName="IAutomationService")]
    [KnownType(typeof(AutomationCommand))]
    [DataContract(Namespace="GALRARIX.AutomationInterface")]
    public class RequestDatasetImagesCommand : ImageClientCommand
    {
        [DataMember]
        public ProcessDatasetParams CommandParams;

        /// <summary>
        /// Tagged RequestDatasetImages; its parameter type is the same one ProcessDataset carries.
        /// </summary>
        public RequestDatasetImagesCommand(ProcessDatasetParams commandParams)
            : base (ImageProcessingCommandType.RequestDatasetImages)
        {
            CommandParams = commandParams;
        }
    }

}
