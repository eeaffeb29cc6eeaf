/*
 * Sealed serializable request naming an analysis and a sequence of measurement identifiers, both
 * null unless set.
 */
using System;
using System.Collections.Generic;

namespace DalsaDex.Shared.Messages.Experiment
{
	[Serializable()]
	public sealed class RemoveAnalysisMeasurements
	{
		public string AnalysisId { get; set; }
		//Измерения, которые нужно удалить
		public IEnumerable<string> Measurements { get; set; }
	}
}
