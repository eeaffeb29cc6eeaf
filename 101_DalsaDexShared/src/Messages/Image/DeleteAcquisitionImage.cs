/*
 * Serializable request naming an image and an acquisition by string id, plus an image destination
 * type.
 */
using System;

namespace DalsaDex.Shared.Messages.Image
{
	[Serializable]
	public class DeleteAcquisitionImage
	{
		public string ImageId { get; set; }
		public string AcquisitionId { get; set; }
		public ImageDestinationType ImageDestination { get; set; }
	}
}
