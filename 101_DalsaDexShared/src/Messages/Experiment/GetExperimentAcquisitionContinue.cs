/*
 * Extends GetExperimentAcquisition with an experiment acquisition, an acquisition and a list of
 * stain changes, on top of the inherited experiment, template and actor fields.
 */
using System;
using DalsaDex.Shared.Models.User;
using System.Collections.Generic;
using DalsaDex.Shared.Models.Experiment;
using DalsaDex.Common.Akka.Interfaces;
using DalsaDex.Shared.Models.ExperimentTemplate;

namespace DalsaDex.Shared.Messages.Experiment
{
	[Serializable()]
	public class GetExperimentAcquisitionContinue : GetExperimentAcquisition
	{
		public AcquisitionExp ExperimentAcquisition { get; set; }

		public Acquisition Acquisition { get; set; }
		
		public IList<StainChange> StainChanges { get; set; }
	
		public GetExperimentAcquisitionContinue()	
		{
		}

		/// <summary>
		/// Copies only the three base fields from src through the base copy constructor;
		/// ExperimentAcquisition, Acquisition and StainChanges stay null until assigned.
		/// </summary>
		public GetExperimentAcquisitionContinue(GetExperimentAcquisition src)
			: base(src)
		{		
		}
	}
}
