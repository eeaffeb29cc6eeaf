/*
 * Serializable request for a channel image from an experiment's pyramid, carrying the position,
 * image id, a request id and the requesting actor.
 */
using DalsaDex.Common.Akka.Interfaces;
using DalsaDex.Shared.Models.Image;
using System;
using System.ComponentModel.DataAnnotations;

namespace DalsaDex.Shared.Messages.Image
{
	[Serializable()]
	public class GetChannelFromPyramid
	{
		public string ExperimentId { get; set; }
		public ImagePosition ImagePosition { get; set; }
		public IActor RequestActor { get; set; }
		public string ImageId { get; set; }
		public string RequestId { get; set; }
	}
}
