/*
 * Serializable message carrying a sequence of SourceImageFull records and an actor reference for
 * adding images; both are null unless set.
 */
using System;
using System.Collections.Generic;
using DalsaDex.Common.Akka.Interfaces;
using DalsaDex.Shared.Models.Experiment;
using DalsaDex.Shared.Models.ExperimentTemplate;
using DalsaDex.Shared.Models.Image;

namespace DalsaDex.Shared.Messages.Image
{
	[Serializable]
	public class WriteImageToDb
	{
		public IEnumerable<SourceImageFull> Images { get; set; }
		
		public IActor AddImageActor { get; set; }
	}
}
