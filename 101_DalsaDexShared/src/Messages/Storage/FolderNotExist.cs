/*
 * Serializable message giving a path and a folder actor name.
 */
using System;

namespace DalsaDex.Shared.Messages.Storage
{
    [Serializable]
    public class FolderNotExist
    {
        public string Path { get; set; }
        public string FolderActorName { get; set; }			
    }
}
