/*
 * Serializable result holding a file name and CSV text, both null unless set.
 */
using System;

namespace DalsaDex.Shared.Messages.Experiment
{
	[Serializable()]
	public class ExportExperimentSummaryDataResult
	{
		public string FileName { get; set; }

		public string CsvData { get; set; }
	}
}
