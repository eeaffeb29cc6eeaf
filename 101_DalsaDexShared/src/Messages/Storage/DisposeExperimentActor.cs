/*
 * Serializable message identifying an experiment actor and its storage actor. It also carries a
 * folder actor and a queue of image actors, which starts empty rather than null.
 */
using DalsaDex.Common.Akka.Interfaces;
using System;
using System.Collections.Generic;

namespace DalsaDex.Shared.Messages.Storage
{
	[Serializable]
	public class DisposeExperimentActor
    {
        public string Id { get; set; }
        public string StorageActorId { get; set; }
        public IActor StorageFolderActor { get; set; }
        public Queue<IActor> ImagesActors { get; set; } = new Queue<IActor>();
    }
}
