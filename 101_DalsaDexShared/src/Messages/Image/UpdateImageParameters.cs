/*
 * Serializable message carrying an experiment actor, image position, histogram threshold range,
 * analysis id and next images actor; it shares these five fields with GetImageFromPyramid but
 * lacks its quality settings, images and level.
 */
using DalsaDex.Common.Akka.Interfaces;
using DalsaDex.Shared.Models;
using DalsaDex.Shared.Models.User;
using DalsaDex.Shared.Models.Image;
using Newtonsoft.Json;
using System;

namespace DalsaDex.Shared.Messages.Image
{
	[Serializable]
	public class UpdateImageParameters
	{
		public IActor ExperimentActor { get; set; }
		public ImagePosition ImagePosition { get; set; }
		public Range AutoHistogramThreshold { get; set; }
		public string AnalysisId { get; set; }
		public IActor NextImagesActor { get; set; }
	}
}
