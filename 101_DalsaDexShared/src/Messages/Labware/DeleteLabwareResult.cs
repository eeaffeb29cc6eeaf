/*
 * Sealed reply naming labware; the constructor throws ArgumentException for a null or empty name,
 * and the setter is private.
 */
using System;

namespace DalsaDex.Shared.Messages.Labware
{
	[Serializable]
	public sealed class DeleteLabwareResult
	{
		public DeleteLabwareResult(string labware)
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
