/*
 * Serializable result pairing integer image sizes with a collection of ImageData, null unless set.
 */
using System;
using System.Collections.Generic;
using DalsaDex.Shared.Models.Image;

namespace DalsaDex.Shared.Messages.Image
{
	[Serializable()]
	public class GetImagesResult
	{
		public Int32 ImageSizeX { get; set; }

		public Int32 ImageSizeY { get; set; }

		public ICollection<ImageData> Images { get; set; }
	}
}
