/*
 * Message reporting a folder actor's name, its local path and its free space as an unsigned 64-bit
 * value.
 */
using System;

namespace DalsaDex.Shared.Messages.Storage
{
    [Serializable]
    public class StorageFolderSize
    {
        public string FolderActorName { get; set; }
        public string LocalPath { get; set; }
        public ulong FreeSpace { get; set; }	
    }
}
