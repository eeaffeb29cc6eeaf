/*
 * Serializable result holding a file name, CSV text and two integer counts, both zero unless set.
 */
using System;

namespace DalsaDex.Shared.Messages.Experiment
{
	[Serializable()]
	public class ExportExperimenCelltDataResult
	{
		public string FileName { get; set; }

		public string CsvData { get; set; }

		public Int32 NumberZoneNoStartCount { get; set; }

		public Int32 ExportedCellCount { get; set; }
	}
}
