/*
 * One float summary value of one data type in one zone, addressed by zone index and data-type
 * GUID.
 */
using System;

namespace DalsaDex.Shared.Models.Experiment
{
    [Serializable]
    public class AnalysisSummaryData
    {
        public int ZoneIndex { get; set; }
        public Guid DataTypeId { get; set; }
        public float Value { get; set; }
    }
}
