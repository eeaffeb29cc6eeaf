/*
 * Sealed serializable request with no fields; its type alone is the request.
 */
using System;

namespace DalsaDex.Shared.Messages.Labware
{
	[Serializable]
	public sealed class GetLabwares
	{
	}
}
