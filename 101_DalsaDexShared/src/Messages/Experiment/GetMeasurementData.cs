/*
 * Sealed serializable request naming an analysis and one measurement by string identifiers.
 */
using System;

namespace DalsaDex.Shared.Messages.Experiment
{
	[Serializable]
	public sealed class GetMeasurementData
	{
		public string AnalysisId { get; set; }

		public string MeasurementId { get; set; }
	}
}
