/*
 * Serializable result repeating the position, actor, image id and request id fields of
 * GetChannelFromPyramid, alongside the image bytes.
 */
using DalsaDex.Common.Akka.Interfaces;
using DalsaDex.Shared.Models.Image;
using System;
using System.ComponentModel.DataAnnotations;

namespace DalsaDex.Shared.Messages.Image
{
	[Serializable()]
	public class GetChannelFromPyramidResult
	{
		public ImagePosition ImagePosition { get; set; }
		public IActor RequestActor { get; set; }
		public string ImageId { get; set; }
		public string RequestId { get; set; }
		public byte[] Image { get; set; }
	}
}
