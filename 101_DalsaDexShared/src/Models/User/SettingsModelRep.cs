/*
 * Stored settings: the stain-change settings plus recent and favorite lists for templates,
 * experiments and analyses, recent labware and devices.
 */
namespace DalsaDex.Shared.Models.User
{
    using System;
    using System.Collections.Generic;
    using Labware;
    using Newtonsoft.Json;

    [Serializable]
    public class SettingsModelRep : SettingsModelStainChanges
    {
        /// <summary>
        /// Both template lists share Order 20, and recentLabwares at Order 30 comes after them.
        /// </summary>
        [JsonProperty("recentExperimentTemplates", NullValueHandling = NullValueHandling.Ignore, Order = 20)]
        public IList<RecentModel> RecentExperimentTemplates { get; set; }

        [JsonProperty("favoriteExperimentTemplates", NullValueHandling = NullValueHandling.Ignore, Order = 20)]
        public IList<string> FavoriteExperimentTemplates { get; set; }

        [JsonProperty("recentLabwares", NullValueHandling = NullValueHandling.Ignore, Order = 30)]
        public IList<RecentLabware> RecentLabwares { get; set; }
        
        /// <summary>
        /// These five have no JsonProperty, so nulls are written unless the serializer settings say
        /// otherwise.
        /// </summary>
        public IList<RecentModel> RecentExperiments { get; set; }

        public IList<RecentModel> RecentAnalysis { get; set; }

        public IList<string> FavoriteExperiments { get; set; }

        public IList<string> FavoriteAnalysis { get; set; }

        public IList<string> Devices { get; set; }
    }
}
