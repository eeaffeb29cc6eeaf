/*
 * Serializable result with integer image sizes, the image position and the resulting image bytes.
 */
using System;

namespace DalsaDex.Shared.Messages.Image
{
    [Serializable()]
    public class ProcessImagesResult
    {
		public Int32 ImageSizeX { get; set; }
		public Int32 ImageSizeY { get; set; }

		public Int32 ImagePosition { get; set; }

		public Byte[] Image { get; set; } 
    }
}
