namespace GALRARIX.SoftMaxProGxPInterface
{
    /// <summary>
    /// Describes a loaded plug-in assembly and the timing settings it runs with.
    /// </summary>
    public interface IPluginAssemblyInformation
    {
        /// <summary>
        /// Gets the Base name of the plugin.
        /// </summary>
        string BaseName { get; }

        /// <summary>
        /// Gets the name and location of the plugin.
        /// </summary>
        string NameAndLocation { get; }

        /// <summary>
        /// Gets the interface DLL version.
        /// </summary>
        string InterfaceVersion { get; }

        /// <summary>
        /// Gets the assembly version.
        /// </summary>
        string AssemblyVersion { get; }

        /// <summary>
        /// Gets or sets the WebBaseUri of the plugin.
        /// </summary>
        string WebBaseUri { get; set; }
        
        /// <summary>
        /// Gets or sets the data base uri of the plugin.
        /// </summary>
        string DataBaseUri { get; set; }
        
        /// <summary>
        /// Gets a value indicating whether true if the interface is loaded.
        /// </summary>
        bool Loaded { get; }
        
        /// <summary>
        /// Gets a string representation of the interface error.
        /// </summary>
        string Error { get; }

        /// <summary>
        /// Gets or sets the StayAliveTimer data in milliseconds.
        /// </summary>
        int StayAliveTimer { get; set; }

        /// <summary>
        /// Gets or sets the ConnectionStateTime in milliseconds.
        /// </summary>
        int ConnectionStateTime { get; set; }

        /// <summary>
        /// Gets or sets the PingData time in milliseconds.
        /// </summary>
        int PingTime { get; set; }

        /// <summary>
        /// Gets or sets the StayAliveTimeStamp data in milliseconds.
        /// </summary>
        int StayAliveTime { get; set; }

        /// <summary>
        /// Gets or sets the AuditEntryTimeStamp data in milliseconds.
        /// </summary>
        int AuditEntryTime { get; set; }

        /// <summary>
        /// Gets or sets the DataTimeStamp data in milliseconds.
        /// </summary>
        int DataTime { get; set; }

        /// <summary>
        /// Gets or sets the GeneralTimeStamp data in milliseconds.
        /// </summary>
        int GeneralTime { get; set; }

        /// <summary>
        /// Gets or sets the GetAuditTimeStamp data in milliseconds.
        /// </summary>
        int GetAuditTime { get; set; }

        /// <summary>
        /// Gets or sets a value indicating whether logging is activated for database retrieval operations.
        /// </summary>
        bool ActivateDatabaseLogging { get; set; }
    }
}
