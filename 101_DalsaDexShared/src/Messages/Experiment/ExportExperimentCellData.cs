/*
 * Serializable request wrapping a GetCellData filter with a boolean flag that is false by default.
 */
using System;

namespace DalsaDex.Shared.Messages.Experiment
{
	[Serializable()]
	public class ExportExperimentCellData
	{
		public GetCellData Filter { get; set; }

		public Boolean NeedFileNameAndHeaders { get; set; }
	}
}
