/*
 * Serializable query for monitoring records by job id, status string, and start and finish ranges.
 */
using System;

namespace DalsaDex.Shared.Messages.Experiment
{
	[Serializable]
	public class GetMonitoringExperiments
	{
		public string JobId { get; set; }

		/// <summary>
		/// Range bounds default to Double.MinValue and Double.MaxValue, so an unset bound spans
		/// every finite double.
		/// </summary>
		public double StartFrom { get; set; } = Double.MinValue;

		public double StartTo { get; set; } = Double.MaxValue;

		public double FinishFrom { get; set; } = Double.MinValue;

		public double FinishTo { get; set; } = Double.MaxValue;

		public string Status { get; set; }
	}
}
