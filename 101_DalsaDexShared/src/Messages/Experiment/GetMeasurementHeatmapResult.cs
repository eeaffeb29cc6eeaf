/*
 * Serializable result for a measurement: its identifier, value type, per-zone heatmap entries and
 * legend entries.
 */
using System;
using System.Collections.Generic;
using DalsaDex.Shared.Models.Experiment;

namespace DalsaDex.Shared.Messages.Experiment
{
	[Serializable]
	public class GetMeasurementHeatmapResult
	{
		public string MeasurementId { get; set; }

		public DataTypeValueType Type { get; set; }

		/// <summary>
		/// Null unless set; no empty collection is created by default.
		/// </summary>
		public ICollection<AnalysisSummaryDataMeasurementHeatmap> Zones { get; set; }

		public ICollection<DataMeasurementLegend> Legend { get; set; }
	}
}
