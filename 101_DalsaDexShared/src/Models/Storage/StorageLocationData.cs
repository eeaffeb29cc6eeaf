namespace DalsaDex.Shared.Models.Storage
{
    using System;

    using DalsaDex.Shared.Helpers;

    /// <summary>
    /// Storage location data
    /// </summary>
    [Serializable]
    public class StorageLocationData
    {
        /// <summary>
        /// Starts as "on", while Valid keeps its default of false until set.
        /// </summary>
        public StorageLocationData()
        {
            Status = ServiceStatusEnum.on;
        }

        /// <summary>
        /// This constructor does not chain to the parameterless one; Status is set from valid below
        /// instead.
        /// </summary>
        public StorageLocationData(string locationId, string locationAddress, bool valid)
        {
            Valid = valid;
            LocationId = locationId;
            LocationAddress = locationAddress;
            // Status follows Valid: an invalid location is reported as "off".
            Status = valid ? ServiceStatusEnum.on : ServiceStatusEnum.off;
            AddressHelper addressHelper = new AddressHelper(locationAddress, AddressType.StorageService);
            Host = addressHelper.HostName;
            // Port is left empty when the address uses the default port, so only a non-default
            // port is shown.
            Port = addressHelper.IsDefaultPort ? string.Empty : addressHelper.Port;
        }

        /// <summary>
        /// Gets or sets the storage location identifier.
        /// </summary>
        /// <value>
        /// The storage location identifier.
        /// </value>
        public string LocationId { get; set; }
        /// <summary>
        /// Gets or sets the storage location address.
        /// </summary>
        /// <value>
        /// The storage location address.
        /// </value>
        public string LocationAddress { get; set; }

        /// <summary>
        /// Gets or sets a value indicating whether this <see cref="StorageLocationData"/> is valid.
        /// </summary>
        /// <value>
        ///   <c>true</c> if valid; otherwise, <c>false</c>.
        /// </value>
        public bool Valid { get; set; }
        /// <summary>
        /// Gets or sets the status.
        /// </summary>
        /// <value>
        /// The status.
        /// </value>
        public ServiceStatusEnum Status { get; set; }
        /// <summary>
        /// Gets or sets the host.
        /// </summary>
        /// <value>
        /// The host.
        /// </value>
        public string Host { get; set; }
        /// <summary>
        /// Gets or sets the port.
        /// </summary>
        /// <value>
        /// The port.
        /// </value>
        public string Port { get; set; }
    }

    ///<summary>
    /// StorageLocationData list
    ///</summary>
    [Serializable]
    public class StorageLocationResults
    {
        /// <summary>
        /// Gets or sets the storage locations.
        /// </summary>
        /// <value>
        /// The storage locations.
        /// </value>
        public System.Collections.Generic.IEnumerable<StorageLocationData> StorageLocations { get; set; }
    }
}
