/*
 * Model shared by the experiment requests, addressing an experiment and its storage actor.
 */
using System;

namespace DalsaDex.Shared.Messages.Storage
{
    [Serializable]
    public class UpdateExperiment
    {
        public string ExperimentId { get; set; }
        public string StorageActorId { get; set; }
    }
}
