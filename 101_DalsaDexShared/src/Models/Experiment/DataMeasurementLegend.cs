/*
 * One legend entry that pairs an integer index with its display string.
 */
using System;

namespace DalsaDex.Shared.Models.Experiment
{
    [Serializable]
    public class DataMeasurementLegend
    {
        public int Index { get; set; }
        public string Value { get; set; }
    }
}
