/*
 * Describes an image region: an optional zone, a level, an origin, a size, and the ImageSettings
 * of each channel.
 */
using System;
using System.Collections.Generic;

namespace DalsaDex.Shared.Models.Image
{
	[Serializable]
	public class ImagePosition
	{
        public int? ZoneIndex { get; set; }

        public int Level { get; set; }

        public int CoordX { get; set; }

        public int CoordY { get; set; }

        public int SizeX { get; set; }

        public int SizeY { get; set; }

        public IEnumerable<ImageSettings> Channels { get; set; }
	}
}
