/*
 * Serializable request naming an experiment and an analysis template, plus the template's actor
 * reference; its copy constructor lets derived messages carry these three fields forward.
 */
using DalsaDex.Common.Akka.Interfaces;
using System;

namespace DalsaDex.Shared.Messages.Experiment
{
	[Serializable]
	public class GetExperimentAcquisition
	{
		public string ExperimentId { get; set; }

		public string AnalysisTemplateId { get; set; }

		public IActor AnalysisTemplateActor { get; set; }

		public GetExperimentAcquisition()
		{				
		}

		/// <summary>
		/// Assigns the three references from src one by one; src must not be null, or the first
		/// access throws NullReferenceException.
		/// </summary>
		public GetExperimentAcquisition(GetExperimentAcquisition src)
		{
			ExperimentId            = src.ExperimentId;
			AnalysisTemplateId      = src.AnalysisTemplateId;
			AnalysisTemplateActor   = src.AnalysisTemplateActor;
		}
	}
}
