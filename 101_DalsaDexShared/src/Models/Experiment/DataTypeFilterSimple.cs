/*
 * Range filter on one data type, given by its string id; both bounds are nullable floats.
 */
using System;

namespace DalsaDex.Shared.Models.Experiment
{
    [Serializable]
    public class DataTypeFilterSimple
    {
        public String DataTypeId { get; set; }
        public float? MinValue { get; set; }
        public float? MaxValue { get; set; }
    }
}
