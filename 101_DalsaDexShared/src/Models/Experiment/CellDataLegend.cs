/*
 * Legend for one data type: the data-type id with its list of index-to-value entries.
 */
using System;
using System.Collections.Generic;

namespace DalsaDex.Shared.Models.Experiment
{
    [Serializable]
    public class CellDataLegend
    {
        public string DataTypeId { get; set; }
        public IEnumerable<DataMeasurementLegend> Legend { get; set; }
    }
}
