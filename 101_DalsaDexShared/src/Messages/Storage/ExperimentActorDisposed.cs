/*
 * Serializable message naming an experiment actor id and its storage actor id.
 */
using System;

namespace DalsaDex.Shared.Messages.Storage
{
	[Serializable]
	public class ExperimentActorDisposed
    {
        public string Id { get; set; }
        public string StorageActorId { get; set; }
    }
}
