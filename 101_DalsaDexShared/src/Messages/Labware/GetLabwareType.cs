/*
 * Sealed request carrying a labware type id; the constructor throws ArgumentException when id is
 * null or empty.
 */
using System;

namespace DalsaDex.Shared.Messages.Labware
{
	[Serializable]
	public sealed class GetLabwareType
	{
		public string Id { get; private set; }

		public GetLabwareType(string id)
		{
			if (string.IsNullOrEmpty(id))
			{
				throw new ArgumentException("id");
			}
			Id = id;
		}
	}
}
