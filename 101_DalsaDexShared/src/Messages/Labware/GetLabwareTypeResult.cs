/*
 * Sealed reply holding one LabwareType; the parameterless constructor leaves it null, while the
 * other rejects null with ArgumentNullException.
 */
using System;
using DalsaDex.Shared.Models.Labware;

namespace DalsaDex.Shared.Messages.Labware
{
	[Serializable]
	public sealed class GetLabwareTypeResult
	{
		public LabwareType Type { get; private set; }

		public GetLabwareTypeResult()
		{
		}

		public GetLabwareTypeResult(LabwareType type)
		{
			if (type == null)
			{
				throw new ArgumentNullException("type");
			}
			Type = type;
		}
	}
}
