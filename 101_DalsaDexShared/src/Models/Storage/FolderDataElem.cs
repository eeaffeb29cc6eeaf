/*
 * Serializable description of one storage folder, with its status and with the host and port taken
 * from its actor path.
 */
namespace DalsaDex.Shared.Models.Storage
{
    using System;
    using Helpers;
    
    [Serializable]
    public class FolderDataElem
    {
        
        public string Id { get; set; }

        public string LocalPath { get; set; }

        public double FreeSpace { get; set; }

        public string LocationActorPath { get; set; }

        public ServiceStatusEnum Status { get; set; }

        public string Host { get; set; }

        public string Port { get; set; }

        public bool Valid { get; set; }

        /// <summary>
        /// Defaults to status on and Valid true, the same as the other constructor's default
        /// status.
        /// </summary>
        public FolderDataElem()
        {
            Status = ServiceStatusEnum.on;
            Valid = true;
        }

        /// <summary>
        /// Valid is true only when status is on. AddressHelper reads locationActorPath as a storage
        /// service address. Port is left empty when that address uses its default port, so only a
        /// non-default port is kept.
        /// </summary>
        public FolderDataElem(string id, string localPath, double freeSpace, string locationActorPath, ServiceStatusEnum status = ServiceStatusEnum.on)
        {
            Valid = status == ServiceStatusEnum.on;
            Id = id;
            LocalPath = localPath;
            FreeSpace = freeSpace;
            LocationActorPath = locationActorPath;
            Status = status;

            var address = new AddressHelper(locationActorPath, AddressType.StorageService);
            Host = address.HostName;
            Port = address.IsDefaultPort ? String.Empty : address.Port;
        }
    }
}
