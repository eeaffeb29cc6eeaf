/*
 * Serializable message naming a storage folder by its id.
 */
using System;

namespace DalsaDex.Shared.Messages.Storage
{
    [Serializable]
    public class StorageFolderRemoved
    {
        public string StorageFolderId { get; set; }
    }
}
