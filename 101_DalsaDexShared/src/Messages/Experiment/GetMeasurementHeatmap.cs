/*
 * Sealed serializable request for one measurement of an analysis, with a LogHeatmap flag that
 * defaults to false.
 */
using System;

namespace DalsaDex.Shared.Messages.Experiment
{
	[Serializable]
	public sealed class GetMeasurementHeatmap
	{
		public string AnalysisId { get; set; }

		public string MeasurementId { get; set; }

		public Boolean LogHeatmap { get; set; }
	}
}
