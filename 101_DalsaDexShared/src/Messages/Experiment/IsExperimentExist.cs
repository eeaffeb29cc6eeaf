/*
 * Serializable request carrying a single experiment identifier string.
 */
using System;

namespace DalsaDex.Shared.Messages.Experiment
{
	[Serializable()]
	public class IsExperimentExist
	{
		public string ExperimentId { get; set; }
	}
}
