/*
 * Query message with a string type filter and optional nullable start and count values.
 */
using System;

namespace DalsaDex.Shared.Messages.Storage
{
	[Serializable]
    public class GetAnalysisTypes
    {
        public string Type { get; set; }
        public int? Start { get; set; }
        public int? Count { get; set; }
    }
}
