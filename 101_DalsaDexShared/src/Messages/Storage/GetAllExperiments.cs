/*
 * Serializable request carrying only a location actor path string, the same shape as
 * GetAllAnalyses.
 */
using System;
using DalsaDex.Common.Akka.Interfaces;
using DalsaDex.Shared.Interfaces.Image;
using DalsaDex.Shared.Models.Storage;

namespace DalsaDex.Shared.Messages.Storage
{
	[Serializable]
	public class GetAllExperiments
	{
		public string LocationActorPath { get; set; }
	}

}
