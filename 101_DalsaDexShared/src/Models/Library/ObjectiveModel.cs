namespace DalsaDex.Shared.Models.Library
{
    using System;

    using Newtonsoft.Json;

    /// <summary>
    /// The objective model.
    /// </summary>
    [Serializable]
    public class ObjectiveModel
    {
        /// <summary>
        /// Gets or sets the id.
        /// </summary>
        /// <value>The id.</value>
        [JsonProperty("id", Order = 0)]
        public string Id { get; set; }
        /// <summary>
        /// Gets or sets the description.
        /// </summary>
        /// <value>The description.</value>
        [JsonProperty("description", Order = 5)]
        public string Description { get; set; }
        /// <summary>
        /// Gets or sets the magnification.
        /// </summary>
        /// <value>The magnification.</value>
        [JsonProperty("magnification", Order = 10)]
        public decimal Magnification { get; set; }
        /// <summary>
        /// Gets or sets the size of the pixel size um.
        /// </summary>
        /// <value>The size of the pixel size um.</value>
        [JsonProperty("pixelSizeUm", Order = 11)]
        public decimal PixelSizeUm { get; set; }
        /// <summary>
        /// Gets or sets the photo size X mm.
        /// </summary>
        /// <value>The photo size X mm.</value>
        [JsonProperty("photoSizeXMm", Order = 20)]
        public decimal PhotoSizeXMm { get; set; }
        /// <summary>
        /// Gets or sets the photo size Y mm.
        /// </summary>
        /// <value>The photo size Y mm.</value>
        [JsonProperty("photoSizeYMm", Order = 30)]
        public decimal PhotoSizeYMm { get; set; }

        /// <summary>
        /// Gets or sets a value indicating whether [has correction colar].
        /// </summary>
        /// <value>
        ///   <c>true</c> if [has correction colar]; otherwise, <c>false</c>.
        /// </value>
        [JsonProperty("hasCorrectionCollar", Order = 30)]
        public bool HasCorrectionCollar { get; set; }
    }
}
