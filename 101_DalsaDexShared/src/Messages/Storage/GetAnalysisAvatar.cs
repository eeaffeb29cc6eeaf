/*
 * Sealed serializable request naming an experiment and an analysis by string id.
 */
using System;

namespace DalsaDex.Shared.Messages.Storage
{
	[Serializable]
	public sealed class GetAnalysisAvatar
	{
		public string ExperimentId { get; set; }

		public string AnalysisId { get; set; }
	}
}
