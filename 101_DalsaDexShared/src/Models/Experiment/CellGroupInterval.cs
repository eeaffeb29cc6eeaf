/*
 * One value interval of a data type: the interval index and its Min and Max bounds as floats.
 */
using System;

namespace DalsaDex.Shared.Models.Experiment
{
    [Serializable]
    public class CellGroupInterval
    {
        public string DataTypeId { get; set; }
        public int IntervalIndex { get; set; }
        public float Min { get; set; }
        public float Max { get; set; }
    }
}
