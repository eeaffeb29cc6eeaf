/*
 * Serializable message without fields; receiving its type is the whole signal.
 */
using System;

namespace DalsaDex.Shared.Messages.Experiment
{
	[Serializable]
	public class ReorganizeMonitoringDataMessage
	{
	}
}
