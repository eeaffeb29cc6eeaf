/*
 * Serializable message naming an experiment and the storage actor that holds it.
 */
using System;

namespace DalsaDex.Shared.Messages.Storage
{
	[Serializable]
	public class ExperimentRemoved
    {
        public string Id { get; set; }
        public string StorageActorId { get; set; }
    }
}
