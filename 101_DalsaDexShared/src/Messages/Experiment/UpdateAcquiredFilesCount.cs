/*
 * Serializable update for one experiment: total and acquired file counts, both zero by default,
 * plus a status.
 */
using System;

namespace DalsaDex.Shared.Messages.Experiment
{
	[Serializable()]
	public class UpdateAcquiredFilesCount
	{
		public string ExperimentId { get; set; }

		public Int32 TotalAcquiringFilesCount { get; set; }

		public Int32 AcquiredFilesCount { get; set; }

		public MonitoringIntStatus Status { get; set; }
	}
}
