/*
 * Serializable message pairing a repository path with an experiment id.
 */
using System;

namespace DalsaDex.Shared.Messages.Storage
{
    [Serializable]
    public class SetFolderRepositoryPath
    {			
        public string Path { get; set; }
        public string ExperimentId { get; set; }
    }
}
