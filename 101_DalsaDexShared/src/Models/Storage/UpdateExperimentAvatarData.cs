namespace DalsaDex.Shared.Models.Storage
{
    using System;

    /// <summary>
    /// UpdateExperimentAvatarData
    /// </summary>
    [Serializable]
    public class UpdateExperimentAvatarData
    {
        /// <summary>
        /// Gets or sets the image.
        /// </summary>
        /// <value>
        /// The image.
        /// </value>
        public byte[] Image { get; set; }
    }
}
