/*
 * Empty serializable request with no fields, so its type alone carries the meaning.
 */
using System;

namespace DalsaDex.Shared.Messages.Storage
{
	[Serializable]
    public class GetStorageLocations
    {
    }
}
