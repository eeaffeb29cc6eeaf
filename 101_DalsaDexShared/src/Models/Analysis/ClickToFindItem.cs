/*
 * Shape settings with an id, an Auto flag, a manual property and three UiItem values, serialized
 * by Json.NET in a fixed property order. SaveAndReset commits the pending edits of the three items
 * in one call.
 */
using Newtonsoft.Json;
using System;
using System.ComponentModel.DataAnnotations;

namespace DalsaDex.Shared.Models.Analysis
{
    [Serializable]
    public class ClickToFindItem
    {
        [Required]
        [JsonProperty(Order = 0)]
        public string Id { get; set; }

        [JsonProperty(Order = 1)]
        public bool Auto { get; set; }

        [JsonProperty(Order = 2)]
        public ManualPropertyEmum Manual { get; set; }

        [JsonProperty(Order = 3)]
        public UiItem Min { get; set; }

        [JsonProperty(Order = 4)]
        public UiItem Max { get; set; }

        [JsonProperty(Order = 5)]
        public UiItem Intensity { get; set; }

        /// <summary>
        /// Calls SaveAndReset on Min, Max and Intensity in turn, skipping any that are null. Each
        /// call moves its ValueCurrent into Value and clears ValueCurrent.
        /// </summary>
        public void SaveAndReset()
        {
            if (Min != null)
                Min.SaveAndReset();

            if (Max != null)
                Max.SaveAndReset();

            if (Intensity != null)
                Intensity.SaveAndReset();
        }
    }
}
