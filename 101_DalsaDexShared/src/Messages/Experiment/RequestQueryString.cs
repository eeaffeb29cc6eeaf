/*
 * Sealed serializable message wrapping a single string in its Params property.
 */
using System;
using DalsaDex.Shared.Models.Experiment;

namespace DalsaDex.Shared.Messages.Experiment
{
	[Serializable()]
	public sealed class RequestQueryString
	{
		public String Params { get; set; }
	}
}
