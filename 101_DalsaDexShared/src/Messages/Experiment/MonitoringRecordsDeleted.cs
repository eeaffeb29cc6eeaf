/*
 * Serializable message with no fields; only its type carries meaning.
 */
using System;

namespace DalsaDex.Shared.Messages.Experiment
{
	[Serializable]
	public class MonitoringRecordsDeleted
	{
	}
}
