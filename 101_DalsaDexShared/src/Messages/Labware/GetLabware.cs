/*
 * Sealed request naming labware; null or empty input throws ArgumentException, and Labware cannot
 * be reassigned outside the class.
 */
using System;

namespace DalsaDex.Shared.Messages.Labware
{
	[Serializable]
	public sealed class GetLabware
	{
		public GetLabware(string labware)
		{
			if (string.IsNullOrEmpty(labware))
			{
				throw new ArgumentException("labware");
			}
			Labware = labware;
		}

		public string Labware { get; private set; }
	}
}
