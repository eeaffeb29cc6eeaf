/*
 * Maps a zone id to an integer Index.
 */
using System;

namespace DalsaDex.Shared.Models.Experiment
{
    [Serializable]
    public class AnalysisSummaryDataMeasurementHeatmap
    {
        public int ZoneId { get; set; }
        public int Index { get; set; }
    }
}
