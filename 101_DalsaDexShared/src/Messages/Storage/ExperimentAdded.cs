/*
 * Serializable message carrying a stored experiment together with its storage and folder actor
 * identifiers.
 */
using DalsaDex.Shared.Models.Experiment;
using System;

namespace DalsaDex.Shared.Messages.Storage
{
	[Serializable]
	public class ExperimentAdded
    {
        public ExperimentStorage Experiment { get; set; }
        public string StorageActorId  { get; set; }
        public string FolderActorId { get; set; }
    }
}
