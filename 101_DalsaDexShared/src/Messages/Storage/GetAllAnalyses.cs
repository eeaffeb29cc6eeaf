/*
 * Serializable request carrying a location actor path string; it has the same shape as
 * GetAllExperiments.
 */
using System;
using DalsaDex.Common.Akka.Interfaces;
using DalsaDex.Shared.Models.Storage;
using DalsaDex.Shared.Interfaces.Image;

namespace DalsaDex.Shared.Messages.Storage
{
	[Serializable]
	public class GetAllAnalyses
	{
		public string LocationActorPath { get; set; }
	}
}
