/*
 * Serializable message carrying a storage actor id and the data of a folder.
 */
using DalsaDex.Shared.Models.Storage;
using System;

namespace DalsaDex.Shared.Messages.Storage
{
    [Serializable]
    public class StorageFolderAdded
    {
        public string StorageActorId { get; set; }
        public FolderDataElem FolderData { get; set; }
    }
}
