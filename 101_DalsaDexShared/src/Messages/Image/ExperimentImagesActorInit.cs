/*
 * Serializable initialization message for an experiment: its identifier, an image pyramid storage
 * interface, the acquisition and a sequence of its image channels, all null until assigned.
 */
using DalsaDex.Shared.Interfaces.Image;
using DalsaDex.Shared.Models.Experiment;
using System;
using System.Collections.Generic;

namespace DalsaDex.Shared.Messages.Image
{
	[Serializable]
	public class ExperimentImagesActorInit
	{
		public string ExperimentId { get; set; }
		public IImagePyramidStorage ImagePyramidStorage { get; set; }
		public AcquisitionExp Acquisition { get; set; }
		public IEnumerable<ImageChannelExp> Channels { get; set; }
	}
}
