/*
 * Serializable request naming an experiment id and the storage actor that holds it.
 */
using System;

namespace DalsaDex.Shared.Messages.Storage
{
    [Serializable]
    public class RemoveExperiment
    {
        public string Id { get; set; }
        public string StorageActorId { get; set; }
    }
}
