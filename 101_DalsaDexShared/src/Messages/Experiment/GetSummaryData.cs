/*
 * Sealed serializable request for analysis summary data: filter and selection, sort order, heatmap
 * and return column lists, a zone start and count, and output flags.
 */
using System;
using System.Collections.Generic;
using DalsaDex.Shared.Models.Experiment;

namespace DalsaDex.Shared.Messages.Experiment
{

	[Serializable]
	public sealed class GetSummaryData
	{
		/// <summary>
		/// Идентификатор анализа
		/// </summary>
		public string AnalysisId { get; set; }

        /// <summary>
        /// Filter, Selection, Sort, Heatmap and Return all start as new empty instances, so they
        /// are non-null unless a caller assigns null.
        /// </summary>
        public WellFilter Filter { get; set; } = new WellFilter();

        public WellFilter Selection { get; set; } = new WellFilter();

        public IEnumerable<WellSortSimple> Sort { get; set; } = new List<WellSortSimple>();

        public IEnumerable<String> Heatmap { get; set; } = new List<string>();

        public IEnumerable<String> Return { get; set; } = new List<string>();

        public Boolean ForceGetZoneName { get; set; } = false;

        /// <summary>
        /// StartZone and CountZone are nullable; null leaves them unset rather than zero.
        /// </summary>
        public Nullable<Int32> StartZone { get; set; }

		public Nullable<Int32> CountZone { get; set; }

		public Boolean StringValues { get; set; }

		public Boolean LogHeatmap { get; set; }
	}
}
