/*
 * Serializable request carrying only an analysis identifier string.
 */
using System;
using DalsaDex.Shared.Models.Experiment;

namespace DalsaDex.Shared.Messages.Experiment
{
	[Serializable]
	public class RemoveSegmentation
	{
		public string AnalysisId { get; set; }
	}
}
