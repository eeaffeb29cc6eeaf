/*
 * Sealed serializable request carrying one experiment identifier string.
 */
using System;

namespace DalsaDex.Shared.Messages.Storage
{
	[Serializable]
	public sealed class GetExperimentAvatar
	{
		public string ExperimentId { get; set; }
	}
}
