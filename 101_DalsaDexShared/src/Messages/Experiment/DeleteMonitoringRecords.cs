/*
 * Serializable message carrying a sequence of job identifier strings; the sequence is null unless
 * a caller assigns one.
 */
using System;
using System.Collections.Generic;
using DalsaDex.Shared.Models.Experiment;

namespace DalsaDex.Shared.Messages.Experiment
{
	[Serializable]
	public class DeleteMonitoringRecords
	{
		public IEnumerable<string> JobIdsToDelete { get; set; }
	}
}
