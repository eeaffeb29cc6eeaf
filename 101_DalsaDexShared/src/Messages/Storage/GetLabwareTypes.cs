/*
 * Serializable query message with a single string type filter.
 */
using System;

namespace DalsaDex.Shared.Messages.Storage
{
	[Serializable]
    public class GetLabwareTypes
    {
        public string Type { get; set; }
    }
}
