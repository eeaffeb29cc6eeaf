/*
 * Sealed serializable request with three optional integers for a start zone, a zone count and a
 * zone id; null leaves each one unset rather than zero.
 */
using System;
using DalsaDex.Shared.Models.Experiment;

namespace DalsaDex.Shared.Messages.Experiment
{
	[Serializable]
	public sealed class GetAnnotationData
	{
		public Nullable<Int32> StartZone { get; set; }

		public Nullable<Int32> CountZone { get; set; }

		public Nullable<Int32> ZoneId { get; set; }
	}
}
