/*
 * The initializer starts the folder list empty rather than null.
 */
namespace DalsaDex.Shared.Models.Storage
{
    using System;
    using System.Collections.Generic;
    
    [Serializable]
    public class GetStorageFoldersResult
    {
        public IEnumerable<StorageFoldersResult> StorageFolders { get; set; } = new List<StorageFoldersResult>();
    }
}
