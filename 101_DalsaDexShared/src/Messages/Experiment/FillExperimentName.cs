/*
 * Serializable message wrapping one MonitoringRecord; FillExperimentNameResult has the same shape.
 */
using System;
using DalsaDex.Shared.Models.Experiment;


namespace DalsaDex.Shared.Messages.Experiment
{
	[Serializable]
	public class FillExperimentName
	{
		public MonitoringRecord MonitoringRecord { get; set; }
	}
}
