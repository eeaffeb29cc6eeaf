/*
 * Serializable reply carrying one boolean flag, which is false unless set.
 */
using System;

namespace DalsaDex.Shared.Messages.Experiment
{
	[Serializable]
	public class ExperimentExists
	{
		public bool Exists { get; set; }
	}
}
