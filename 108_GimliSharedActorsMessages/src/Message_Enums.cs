namespace Gimli.Shared.Actors.Messages
{
    /// <summary>
    /// If adding qualifiers here, don't forget to add them also in ...GimliDotnetClient..or framework-models!
    /// </summary>
    public enum LoginIdType
    {
        /// <summary>
        /// None is the default value, meaning no login id type.
        /// </summary>
        None,
        Nfc,
        User
    }

    /// <summary>
    /// Tells the type of the used result message
    /// </summary>
    public enum ProtocolResultMessageType
    {
        None,
        GetDocument,
        GetEmptyDocument,
        GetProtocol,
        GetProtocolList,
        GetResult,
        GetResultList,
        GetStandardProtocolList,
        GetLastUsedProtocolList,
        GetQuickProtocol,
        GetCategoriesListStandard,
        GetCategoriesListMy,
        GetResultsForImportList,
        GetProtocolsForImportList,
        ImportDocuments,
        GetCountsForImportDocuments
    }

    /// <summary>
    /// Selects file-type for export 
    /// </summary>
    public enum SaveAsFiletype
    {
        /// <summary>
        /// Csv is the default value of this enum.
        /// </summary>
        Csv,
        Excel
    }

    /// <summary>
    /// Kind of a shutdown message. None is the default value.
    /// </summary>
    public enum ShutdownMessageType
    {
        /// <summary>
        /// None is the default value, before a message kind is set.
        /// </summary>
        None,
        Request,
        Notification,
        Confirmation,
        Denial
    }

    /// <summary>
    /// Defines where to store data that are sent to either DB (only if result certainProxy), or local cache (in both cases), or
    /// hand it down to lower services.
    /// Can be used by the according actors which could use it as an enforced setting against the system settings.
    /// </summary>
    public enum StorageStrategy
    {
        /// <summary>
        /// Maps to the PublishToAll fan-out in RemoteRegistrationActor.
        /// </summary>
        PublishToAll, // Means, the message is passed down to instrument services
        Local, // Counters are handled e.g.
        /// <summary>
        /// Sent to a single remote, as done by AskCertainRemote.
        /// </summary>
        CertainRemote
    }

    /// <summary>
    /// Part of the configuration a message refers to. None is the default value.
    /// </summary>
    public enum ConfigurationPart
    {
        /// <summary>
        /// None is the default value, meaning no configuration part.
        /// </summary>
        None,
        Injector,
        Read,
        Reader,
        Shake,
        System,
        Temperature,
        Filters
    }
}
