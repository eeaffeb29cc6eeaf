/*
 * Empty serializable message, so the type itself is the whole request.
 */
using System;

namespace DalsaDex.Shared.Messages.Storage
{
	[Serializable]
	public class GetStorageExperiments
	{
	}
}
