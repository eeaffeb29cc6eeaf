/*
 * Serializable reply wrapping one MonitoringRecord, shaped like the FillExperimentName request.
 */
using System;
using DalsaDex.Shared.Models.Experiment;


namespace DalsaDex.Shared.Messages.Experiment
{
	[Serializable]
	public class FillExperimentNameResult
	{
		public MonitoringRecord MonitoringRecord { get; set; }
	}
}
