/*
 * Serializable request naming a storage folder by its id and local path.
 */
using System;

namespace DalsaDex.Shared.Messages.Storage
{
    [Serializable]
    public class RemoveStorageFolder
    {			
        public string StorageFolderId { get; set; }
        public string LocalPath { get; set; }
    }
}
