/*
 * Sealed reply holding one labware model in a get-only property; the constructor throws
 * ArgumentNullException when it is null.
 */
using System;
using DalsaDex.Shared.Models.Labware;

namespace DalsaDex.Shared.Messages.Labware
{
	[Serializable]
	public sealed class SaveLabwareResult
	{
		public LabwareModel Labware { get; }

		public SaveLabwareResult(LabwareModel labware)
		{
			if (labware == null)
			{
				throw new ArgumentNullException("labware");
			}
			Labware = labware;
		}
	}
}
