namespace DalsaDex.Shared.Models.Storage
{
    using System;
    using System.Collections.Generic;

    using DalsaDex.Shared.Helpers;

    /// <summary>
    /// The result of getting information about storage folders
    /// </summary>
    [Serializable]
    public class StorageFoldersResult
    {
        /// <summary>
        /// The parameterless constructor starts a result as valid and "on" with an empty folder
        /// list, so Folders is never null unless a caller sets it so.
        /// </summary>
        public StorageFoldersResult()
        {
            Status = ServiceStatusEnum.on;
            Folders = new List<FolderDataElem>();
            Valid = true;
        }

        /// <summary>
        /// Chains to the parameterless constructor first, so a null foldersData leaves the empty
        /// list in place rather than null.
        /// </summary>
        public StorageFoldersResult(
            string locationId,
            string locationAddress,
            bool valid,
            IEnumerable<FolderDataElem> foldersData = null)
            : this()
        {
            Valid = valid;
            LocationId = locationId;
            LocationAddress = locationAddress;
            // Status follows Valid: an invalid location is reported as "off".
            Status = valid ? ServiceStatusEnum.on : ServiceStatusEnum.off;
            if (foldersData != null)
            {
                Folders = foldersData;
            }
            // Host and Port are derived from the address through AddressHelper as a storage
            // service address.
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
        /// Gets or sets the status.
        /// </summary>
        /// <value>
        /// The status.
        /// </value>
        public ServiceStatusEnum Status { get; set; }
        /// <summary>
        /// Gets or sets the storage location address.
        /// </summary>
        /// <value>
        /// The storage location address.
        /// </value>
        public string LocationAddress { get; set; }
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

        /// <summary>
        /// Gets or sets the folders.
        /// </summary>
        /// <value>
        /// The folders.
        /// </value>
        public IEnumerable<FolderDataElem> Folders { get; set; }
        public bool Valid { get; set; }
    }
}
