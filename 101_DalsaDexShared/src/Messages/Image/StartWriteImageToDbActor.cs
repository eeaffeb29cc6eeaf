/*
 * Serializable message handing over an image pyramid storage interface reference.
 */
using System;
using DalsaDex.Shared.Interfaces.Image;

namespace DalsaDex.Shared.Messages.Image
{
	[Serializable]
	public class StartWriteImageToDbActor
	{
		public IImagePyramidStorage ImagePyramidStorage { get; set; }
	}
}
