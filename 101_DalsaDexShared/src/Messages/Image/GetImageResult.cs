/*
 * Serializable image reply with pixel sizes, image bytes, id, capture flag, quality and
 * per-channel info; each ImageInfo holds a histogram, two automatic bounds and a channel name.
 */
using DalsaDex.Shared.Models.User;
using System;
using System.Collections.Generic;

namespace DalsaDex.Shared.Messages.Image
{
	[Serializable]
	public class GetImageResult
	{
		public int ImageSizeX { get; set; }
		public int ImageSizeY { get; set; }
		public byte[] Image { get; set; }
		public string ImageId { get; set; }
		public bool Capturing { get; set; }
		public ImageQualityModel ImageQuality { get; set; }
		public IEnumerable<ImageInfo> Info { get; set; }
	}
	[Serializable]
	public class ImageInfo
	{
		/// <summary>
		/// Plain int array; no length is fixed here, and it is null unless set.
		/// </summary>
		public int[] Histogram { get; set; }
		public int HistogramAutoLeft { get; set; }
		public int HistogramAutoRight { get; set; }
		public string Channel { get; set; }
	}
}
