/*
 * Serializable message carrying an experiment identifier and a sequence of image channels, without
 * the storage or acquisition fields.
 */
using DalsaDex.Shared.Models.Experiment;
using System;
using System.Collections.Generic;

namespace DalsaDex.Shared.Messages.Image
{
	[Serializable]
	public class ExperimentImagesActorInitChannels
	{
		public string ExperimentId { get; set; }
		public IEnumerable<ImageChannelExp> Channels { get; set; }
	}
}
