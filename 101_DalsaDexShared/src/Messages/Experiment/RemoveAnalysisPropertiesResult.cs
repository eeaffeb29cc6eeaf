/*
 * Sealed serializable message with no data, only an explicit parameterless constructor.
 */
using System;

namespace DalsaDex.Shared.Messages.Experiment
{
	[Serializable()]
	public sealed class RemoveAnalysisPropertiesResult
	{
		public RemoveAnalysisPropertiesResult()
		{
		}
	}
}
