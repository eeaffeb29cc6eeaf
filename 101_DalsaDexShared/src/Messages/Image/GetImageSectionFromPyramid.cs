/*
 * Serializable request for a section of an experiment's pyramid image at one level: a coordinate,
 * the section width and height, a zone offset and well size in pixels, image quality and histogram
 * threshold.
 */
using DalsaDex.Shared.Models;
using DalsaDex.Shared.Models.ExperimentTemplate;
using DalsaDex.Shared.Models.User;
using System;

namespace DalsaDex.Shared.Messages.Image
{
	/// <summary>
	/// Класс сообщений для получения части изображения из пирамиды
	/// </summary>
	[Serializable()]
	public class GetImageSectionFromPyramid
	{
		public int Level { get; set; }
		public string ExperimentId { get; set; }
		public ImageCoordinate Coordinate { get; set; }
		/// <summary>
		/// Section width and height are decimals, while the offset and well size use Size.
		/// </summary>
		public decimal SectionWidth { get; set; }
		public decimal SectionHeight { get; set; }
		public Size ZonesOffsetPix { get; set; }
		public Size WellSizePix { get; set; }
		public ImageQualityModel ImageQuality { get; set; }
		public Range AutoHistogramThreshold { get; set; }
	}
}
