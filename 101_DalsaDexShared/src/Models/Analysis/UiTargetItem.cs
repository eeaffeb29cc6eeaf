/*
 * UI target with a saved Channel and a pending ChannelCurrent, plus nested UiItem entries and
 * UiObjectItem groups. Assigning Channel seeds the pending channel. SaveAndReset commits the
 * channel and then cascades to every item and object, which in turn reach their shapes.
 */
using Newtonsoft.Json;
using System;
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;

namespace DalsaDex.Shared.Models.Analysis
{
    [Serializable]
    public class UiTargetItem
    {
        [Required]
        [JsonProperty(Order = 0)]
        public string Id { get; set; }

        [JsonProperty(Order = 1)]
        public string Title { get; set; }

        [JsonProperty(Order = 2)]
        public string ChannelCurrent { get; set; }

        string _channel;
        [JsonProperty(Order = 3)]
        public string Channel
        {
            get { return _channel; }
            set
            {
                // ChannelCurrent is filled only while it is null, so an existing pending channel
                // survives. For example, with ChannelCurrent "B", setting Channel to "A" leaves
                // ChannelCurrent "B". An empty string counts as present here.
                _channel = value;

                if (ChannelCurrent == null)
                    ChannelCurrent = _channel;
            }
        }

        [JsonProperty(Order = 4)]
        public ICollection<UiItem> Items { get; set; }

        [JsonProperty(Order = 5)]
        public ICollection<UiObjectItem> Objects { get; set; }

        public void SaveAndReset()
        {
            // The test is IsNullOrEmpty, so an empty pending channel is neither committed nor
            // cleared. Writing _channel directly stops the setter from re-seeding ChannelCurrent
            // right after it is cleared.
            if (!String.IsNullOrEmpty(ChannelCurrent))
            {
                _channel = ChannelCurrent;
                ChannelCurrent = null;
            }

            // Items and Objects are cascaded independently of the channel step, and either
            // collection may be null and is then skipped.
            if (Items != null)
            {
                foreach (UiItem x in Items)
                {
                    x.SaveAndReset();
                }
            }

            if (Objects != null)
            {
                foreach (UiObjectItem x in Objects)
                {
                    x.SaveAndReset();
                }
            }
        }
    }
}
