/*
 * Serializable message pairing an experiment identifier with a monitoring status and a text
 * message.
 */
using System;

namespace DalsaDex.Shared.Messages.Experiment
{
	[Serializable()]
	public class ExperimentMonitoring
	{
		public string ExperimentId { get; set; }

		public MonitoringIntStatus Status { get; set; }

		public string Message { get; set; }

		public ExperimentMonitoring()
		{
		}

		/// <summary>
		/// Sets only status and message; ExperimentId stays null until a caller assigns it
		/// separately.
		/// </summary>
		public ExperimentMonitoring(MonitoringIntStatus status, string message)
		{
			Status = status;
			Message = message;
		}
	}
}
