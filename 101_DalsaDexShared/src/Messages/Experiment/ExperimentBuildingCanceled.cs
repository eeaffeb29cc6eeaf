/*
 * Serializable message with no fields; its type alone is the signal.
 */
using System;

namespace DalsaDex.Shared.Messages.Experiment
{
	[Serializable]
	public class ExperimentBuildingCanceled
	{
	}
}
