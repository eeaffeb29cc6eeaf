/*
 * Serializable message holding three string identifiers: a job, an experiment and a storage actor.
 */
using System;

namespace DalsaDex.Shared.Messages.Experiment
{
	[Serializable]
	public class CancelExperimentBuilding
	{
		public string JobId { get; set; }

		public string ExperimentId { get; set; }

		public string StorageActorId { get; set; }
	}
}
