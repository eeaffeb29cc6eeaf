/*
 * Holds one channel's display settings for JSON. The copy constructor copies the simple values,
 * shares the exposure and focus objects with the source, and gives the copy its own stain object.
 */
namespace DalsaDex.Shared.Models.Channels
{
    using System;
    using Library;
    using Newtonsoft.Json;

    [Serializable]
    public class ChannelUiModel
    {
        /// <summary>
        /// The Order values are spaced apart, so Json.NET writes name, isTl, exposure, focus and
        /// then stain, in ascending Order.
        /// </summary>
        [JsonProperty("name", Order = 0)]
        public string Name { get; set; }

        [JsonProperty("isTl", Order = 30)]
        public bool IsTl { get; set; }

        [JsonProperty("exposure", Order = 60)]
        public Exposure Exposure { get; set; }

        [JsonProperty("focus", Order = 80)]
        public Focus Focus { get; set; }

        [JsonProperty("stain", Order = 90)]
        public StainRepositoryModel Stain { get; set; }

        public ChannelUiModel()
        {
        }

        /// <summary>
        /// Exposure and Focus are copied by reference, so setting Value on one instance also
        /// changes the other. Stain is rebuilt through Copy only when the source has one, and stays
        /// null otherwise. A null ui throws NullReferenceException.
        /// </summary>
        public ChannelUiModel(ChannelUiModel ui)
        {
            Name = ui.Name;
            IsTl = ui.IsTl;
            Exposure = ui.Exposure;
            Focus = ui.Focus;
            if (ui.Stain != null)
            {
                Stain = new StainRepositoryModel();
                Stain.Copy(ui.Stain);
            }
        }
    }
}
