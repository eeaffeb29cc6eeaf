/*
 * Serializable request pairing a GetImagesResult with an ImageQualityModel.
 */
using DalsaDex.Shared.Models.User;
using System;

namespace DalsaDex.Shared.Messages.Image
{
    [Serializable()]
    public class ProcessImagesFromPyramid
    {
        public GetImagesResult Images { get; set; }
		public ImageQualityModel ImageQuality { get; set; }
	}
}
