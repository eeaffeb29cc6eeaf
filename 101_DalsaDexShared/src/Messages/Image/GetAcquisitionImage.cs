/*
 * Serializable request for a camera image frame: image number, acquisition token, image id, source
 * and destination types, image settings and auto exposure parameters.
 */
using System;
using DalsaDex.Shared.Models;
using DalsaDex.Shared.Models.ExperimentTemplate;
using System.ComponentModel.DataAnnotations;
using DalsaDex.Shared.Models.Image;

namespace DalsaDex.Shared.Messages.Image
{
	/// <summary>
	/// Данные для получения кадра камеры изображения
	/// </summary>
	[Serializable]
	public  class GetAcquisitionImage  
	{
		/// <summary>
		/// Defaults to zero when unset, so a caller must set it explicitly for any other frame.
		/// </summary>
		public int ImageNumber { get; set; }

		public string AcquisitionTokenId { get; set; }

		public string ImageId { get; set; }

	    public ImageSourceType ImageSource { get; set; }

		public ImageDestinationType ImageDestination { get; set; }

	    public ImageModel ImageSettings { get; set; }

		public AutoExposureParameters AutoExposure { get; set; }
    }
}
