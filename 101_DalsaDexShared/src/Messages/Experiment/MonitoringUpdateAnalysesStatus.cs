/*
 * Serializable message pairing an experiment identifier with a MonitoringIntStatus value for its
 * analyses.
 */
using System;

namespace DalsaDex.Shared.Messages.Experiment
{
	[Serializable]
	public class MonitoringUpdateAnalysesStatus
	{
		public string ExperimentId { get; set; }
		public MonitoringIntStatus AnalysesStatus { get; set; }
	}
}
