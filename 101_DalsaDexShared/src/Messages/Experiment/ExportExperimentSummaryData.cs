/*
 * Serializable request wrapping a GetSummaryData filter plus a boolean flag, false by default.
 */
using System;

namespace DalsaDex.Shared.Messages.Experiment
{
	[Serializable()]
	public class ExportExperimentSummaryData
	{
		public GetSummaryData Filter { get; set; }

		public Boolean NeedFileNameAndHeaders { get; set; }
	}
}
