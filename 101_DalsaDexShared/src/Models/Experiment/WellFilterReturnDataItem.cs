/*
 * Filter result for one zone: the zone number, an optional selection and the returned values. Data
 * starts as an empty list, not null.
 */
using System;
using System.Collections.Generic;

namespace DalsaDex.Shared.Models.Experiment
{
    [Serializable]
    public class WellFilterReturnDataItem
    {
        public int Zone { get; set; }
        public int? Selection { get; set; }
        public IEnumerable<FilterReturnDataSimple> Data { get; set; } = new List<FilterReturnDataSimple>();
    }
}
