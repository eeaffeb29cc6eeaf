/*
 * User query with name and type string filters plus nullable start and count values.
 */
using System;

namespace DalsaDex.Shared.Messages.Storage
{
	[Serializable]
    public class GetUsers
    {
        public string Name { get; set; }
        public int? Start { get; set; }
        public int? Count { get; set; }
        public string Type { get; set; }
    }
}
