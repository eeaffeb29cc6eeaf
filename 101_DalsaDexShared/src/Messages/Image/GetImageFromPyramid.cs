/*
 * Serializable message for getting a pyramid image, carrying the experiment actor, image position,
 * two image quality settings, a histogram threshold range, an analysis id, an images result, a
 * next actor and a level.
 */
using DalsaDex.Common.Akka.Interfaces;
using DalsaDex.Shared.Models;
using DalsaDex.Shared.Models.User;
using DalsaDex.Shared.Models.Image;
using Newtonsoft.Json;
using System;

namespace DalsaDex.Shared.Messages.Image
{
	/// <summary>
	/// Класс сообщений для получения изображения из пирамиды
	/// </summary>
	[Serializable()]
	public class GetImageFromPyramid
	{
		public IActor ExperimentActor { get; set; }
		public ImagePosition ImagePosition { get; set; }
		public ImageQualityModel UsualZoomImageQuality { get; set; }
		public ImageQualityModel MaxZoomImageQuality { get; set; }
		public Range AutoHistogramThreshold { get; set; }
		public string AnalysisId { get; set; }
		/// <summary>
		/// Fully qualified GetImagesResult holding image sizes and image data; null unless set.
		/// </summary>
		public Shared.Messages.Image.GetImagesResult Images { get; set; }
		public IActor NextImagesActor { get; set; }
		public int Level { get; set; }
	}
}
