namespace DalsaDex.Shared.Models.Storage
{
    using System;
    using System.Collections.Generic;

    using DalsaDex.Common.Akka.Interfaces;

    /// <summary>
    /// it defines storage source images
    /// </summary>
    [Serializable]
    public class SourceImages
    {
        /// <summary>
        /// Gets or sets the images metadata list.
        /// </summary>
        /// <value>
        /// The images metadata list.
        /// </value>
        public IEnumerable<SourceImage> ImagesMetadata { get; set; }
        /// <summary>
        /// Gets or sets the image provider.
        /// </summary>
        /// <value>
        /// The image provider.
        /// </value>
        public IActor ImageProvider { get; set; }
    }
}
