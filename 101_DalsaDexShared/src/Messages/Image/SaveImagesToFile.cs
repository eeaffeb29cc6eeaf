/*
 * Serializable save messages: SaveImagesToFile carries a token, image number, per-file data, image
 * model, capturing mode, selected index and destination; PreviewImageToFileSaved reports a success
 * flag.
 */
using DalsaDex.Shared.Models;
using DalsaDex.Shared.Models.ExperimentTemplate;
using System;
using System.Collections.Generic;
using DalsaDex.Shared.Models.Image;

namespace DalsaDex.Shared.Messages.Image
{
    [Serializable]
    public class SaveImagesToFile
    {
        public string AcquisitionTokenId { get; set; }

        public int ImageNumber { get; set; }

        public ICollection<ImageFileSaveData> Images { get; set; }
        public ImageModel Image { get; set; }
        public int CapturingMode { get; set; }

        public int SelectedImageIndex { get; set; }

		public ImageDestinationType ImageDestination { get; set; }
	}

	/// <summary>
	/// Adds no members, so a handler can tell it apart from SaveImagesToFile only by its type.
	/// </summary>
	[Serializable]
	public class SavePreviewImageToFile : SaveImagesToFile
	{
	}

	[Serializable]
	public class PreviewImageToFileSaved
	{
		public bool Success { get; set; }
	}
}
