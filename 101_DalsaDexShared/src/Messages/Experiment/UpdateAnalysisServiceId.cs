/*
 * Serializable message pairing an experiment identifier with an analysis service identifier.
 */
using System;

namespace DalsaDex.Shared.Messages.Experiment
{
	[Serializable]
	public class UpdateAnalysisServiceId
	{
		public string ExperimentId { get; set; }

		public string AnalysisServiceId { get; set; }
	}
}
