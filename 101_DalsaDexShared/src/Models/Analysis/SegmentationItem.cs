/*
 * Serializable segmentation entry with an integer id, a title and a colour string, written to JSON
 * in that order.
 */
using Newtonsoft.Json;
using System;

namespace DalsaDex.Shared.Models.Analysis
{
    [Serializable]
    public class SegmentationItem
    {
        [JsonProperty(Order = 1)]
        public int Id { get; set; }
        [JsonProperty(Order = 2)]
        public string Title { get; set; }
        [JsonProperty(Order = 3)]
        public string Color { get; set; }
    }
}
