/*
 * Serializable update with an experiment identifier, total and processed file counts, and a
 * monitoring status.
 */
using System;

namespace DalsaDex.Shared.Messages.Experiment
{
	[Serializable]
	public class UpdateProcessedFilesCount
	{
		public string ExperimentId { get; set; }

		public Int32 TotalFilesCount { get; set; }

		public Int32 ProcessedFilesCount { get; set; }

		public MonitoringIntStatus Status { get; set; }
	}
}
