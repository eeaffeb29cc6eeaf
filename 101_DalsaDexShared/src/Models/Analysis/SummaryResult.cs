/*
 * Measurement id and title with an array of nullable floats, so any single entry may be null.
 */
using System;

namespace DalsaDex.Shared.Models.Analysis
{
    [Serializable]
    public class SummaryResult
    {
        public string MeasurementId { get; set; }

        public string MeasurementTitle { get; set; }

        public float?[] Values { get; set; }
    }
}
