/*
 * Histogram of one channel in one zone, held as an Int32 array, together with the image's bits per
 * pixel.
 */
using System;

namespace DalsaDex.Shared.Models.Experiment
{
	[Serializable]
	public class ZoneChannelHistogram
    {
        public int ZoneIndex { get; set; }

        public int ChannelNumber { get; set; }

        public Int32[] Histogram { get; set; }

        public int BitsPerPixel { get; set; }
	}
}
