/*
 * UI group with a title, an optional ClickToFindItem shape and a collection of UiItem entries.
 * SaveAndReset commits pending values in every item first, then in the shape, and skips a null
 * collection or shape.
 */
using Newtonsoft.Json;
using System;
using System.Collections.Generic;

namespace DalsaDex.Shared.Models.Analysis
{
    [Serializable]
    public class UiObjectItem
    {
        [JsonProperty(Order = 0)]
        public string Title { get; set; }

        [JsonProperty(Order = 1)]
        public ClickToFindItem Shape { get; set; }

        [JsonProperty(Order = 2)]
        public ICollection<UiItem> Items { get; set; }

        public void SaveAndReset()
        {
            if (Items != null)
            {
                foreach (UiItem x in Items)
                {
                    x.SaveAndReset();
                }
            }

            if (Shape != null)
                Shape.SaveAndReset();
        }
    }
}
