/*
 * Serializable message that pairs an experiment with the identifiers of its storage actor and
 * folder actor.
 */
using DalsaDex.Shared.Models.Experiment;
using System;

namespace DalsaDex.Shared.Messages.Storage
{
	[Serializable]
	public class AddExperiment
    {
        public ExperimentBase Experiment { get; set; }
        public string StorageActorId  { get; set; }
        public string FolderActorId { get; set; }
    }
}
