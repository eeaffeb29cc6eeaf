namespace DalsaDex.Shared.Models.Storage
{
    using System;

    /// <summary>
    /// UpdateAnalysisAvatarData
    /// </summary>
    [Serializable]
    public class UpdateAnalysisAvatarData
    {
        /// <summary>
        /// Gets or sets the analysis identifier.
        /// </summary>
        /// <value>
        /// The analysis identifier.
        /// </value>
        public string AnalysisId { get; set; }
        /// <summary>
        /// Gets or sets the image.
        /// </summary>
        /// <value>
        /// The image.
        /// </value>
        public byte[] Image { get; set; }
    }
}
