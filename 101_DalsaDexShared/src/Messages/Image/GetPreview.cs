/*
 * Serializable request for a preview image identified by acquisition token and image id, plus an
 * image destination type.
 */
using System;
using DalsaDex.Shared.Models.ExperimentTemplate;
using System.ComponentModel.DataAnnotations;

namespace DalsaDex.Shared.Messages.Image
{
	/// <summary>
	/// Получение предварительного изображения по токену
	/// </summary>
	[Serializable]
	public class GetPreview
	{
		public string AcquisitionTokenId { get; set; }
		
		public string ImageId { get; set; }

		public ImageDestinationType ImageDestination { get; set; }
	}
}
