/*
 * Serializable message carrying a sequence of MonitoringRecord objects; the property stays null
 * unless assigned.
 */
using System;
using System.Collections.Generic;
using DalsaDex.Shared.Interfaces.Image;
using DalsaDex.Shared.Models.Experiment;

namespace DalsaDex.Shared.Messages.Experiment
{
	[Serializable]
	public class MonitoringExperiments
	{
		public IEnumerable<MonitoringRecord> MonitoringRecords { get; set; }
	}
}
