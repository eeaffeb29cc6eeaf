/*
 * Serializable request pairing an integer image position with a collection of ImageData.
 */
using DalsaDex.Shared.Models.Image;
using System;
using System.Collections.Generic;

namespace DalsaDex.Shared.Messages.Image
{
	[Serializable()]
	public class ProcessImages
	{
		public int ImagePosition { get; set; }

		public ICollection<ImageData> Images { get; set; }
	}
}
