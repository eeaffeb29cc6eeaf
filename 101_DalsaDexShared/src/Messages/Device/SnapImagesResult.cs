/*
 * Serializable reply derived from DeviceMessage with integer sizes in X and Y and a collection of
 * ResultImage items, each pairing raw image bytes with an exposure time.
 */
using System;
using System.Collections.Generic;

namespace DalsaDex.Shared.Messages.Device
{
    [Serializable]
    public class SnapImagesResult : DeviceMessage
    {
        /// <summary>
        /// Images starts as an empty List, so it is non-null unless reassigned.
        /// </summary>
        public SnapImagesResult()
        {
            this.Images = new List<ResultImage>();
        }

        public int SizeX { get; set; }
        public int SizeY { get; set; }

        public ICollection<ResultImage> Images { get; set; }
    }
     
    [Serializable]
    public class ResultImage
    {
        public ResultImage()
        {
        }

        /// <summary>
        /// Stores the byte array reference as given, without copying it.
        /// </summary>
        public ResultImage(byte[] data, int exposure)
        {
            this.Data = data;
            this.ExposureTimeUs = exposure;
        }

        public byte[] Data { get; set; }
        public int ExposureTimeUs { get; set; }
    }
}
