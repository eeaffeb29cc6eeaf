/*
 * Result of a well filter: a NumberZoneNoStartCount value and the items for each zone. Data starts
 * as an empty list rather than null.
 */
using System;
using System.Collections.Generic;

namespace DalsaDex.Shared.Models.Experiment
{
    [Serializable]
    public class WellFilterReturnData
    {
        public int NumberZoneNoStartCount { get; set; }

        public IEnumerable<WellFilterReturnDataItem> Data { get; set; } = new List<WellFilterReturnDataItem>();

    }
}
