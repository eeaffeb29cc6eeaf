/*
 * Serializable message describing a storage folder by its location id, local path and location
 * actor path.
 */
using System;

namespace DalsaDex.Shared.Messages.Storage
{
    [Serializable]
    public class AddStorageFolder
    {			
        public string LocationId { get; set; }
        public string LocalPath { get; set; }
        public string LocationActorPath { get; set; }
    }
}
