/*
 * Links a folder's actor with its free space, local path and location actor path; it is not marked
 * Serializable.
 */
namespace DalsaDex.Shared.Models.Storage
{
    using Common.Akka.Interfaces;
    
    public class FolderData
    {
        public IActor FolderActor { get; set; }

        public double FreeSpace { get; set; }

        public string LocalPath { get; set; }

        public string LocationActorPath { get; set; }
    }
}
