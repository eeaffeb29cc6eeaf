/*
 * A value for one zone, keyed by zone id and held as a string.
 */
using System;

namespace DalsaDex.Shared.Models.Experiment
{
    [Serializable]
    public class AnalysisSummaryDataMeasurementData
    {
        public int ZoneId { get; set; }
        public string Value { get; set; }
    }
}
