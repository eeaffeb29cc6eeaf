/*
 * Sealed serializable request carrying only an analysis identifier string.
 */
using System;

namespace DalsaDex.Shared.Messages.Experiment
{
	[Serializable]
	public sealed class GetAnalysisMeasurements
	{
		public string AnalysisId { get; set; }
	}
}
