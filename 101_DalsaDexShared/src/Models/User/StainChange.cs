/*
 * Change to a named stain: the name and the StainProperties are both required, and JSON writes
 * name before changes.
 */
namespace DalsaDex.Shared.Models.User
{
    using System;
    using System.ComponentModel.DataAnnotations;
    using Library;
    using Newtonsoft.Json;

    [Serializable]
    public class StainChange
    {
        [Required]
        [DataType(DataType.Text)]
        [JsonProperty("name", Order = 0)]
        public string Name { get; set; }

        [Required]
        [JsonProperty("changes", Order = 5)]
        public StainProperties Changes { get; set; }
    }
}
