/*
 * Serializable message with no fields; its type is its only content.
 */
using System;

namespace DalsaDex.Shared.Messages.Experiment
{
	[Serializable]
	public class SaveCachedMonitoringData
	{
	}
}
