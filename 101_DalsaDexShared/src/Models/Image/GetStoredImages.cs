/*
 * Request for stored images: an acquisition token id, an image number, a destination type and the
 * ImageData items involved.
 */
using System;
using DalsaDex.Shared.Messages.Image;
using System.Collections.Generic;

namespace DalsaDex.Shared.Models.Image
{
    [Serializable]
    public class GetStoredImages
    {
        public string AcquisitionTokenId { get; set; }
        public int CapuringImageNumber { get; set; }
        public ImageDestinationType imageDestination { get; set; }

        /// <summary>
        /// Image collection, as in experiment
        /// Zone->Site->Channel
        /// </summary>
        public IList<ImageData> Images { get; set; }
    }
}
