/*
 * Serializable request carrying a single SourceImage value.
 */
using DalsaDex.Shared.Models.Storage;
using System;

namespace DalsaDex.Shared.Messages.Image
{
	[Serializable()]
	public class GetImageFile
	{
		public SourceImage SourceImage { get; set; }
	}
}
