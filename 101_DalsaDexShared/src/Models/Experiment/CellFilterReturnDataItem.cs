/*
 * One filtered cell result: the cell and zone numbers together with the data values returned for
 * that cell.
 */
using System;
using System.Collections.Generic;

namespace DalsaDex.Shared.Models.Experiment
{
    [Serializable]
    public class CellFilterReturnDataItem
    {
        public int Cell { get; set; }
        public int Zone { get; set; }
        public IEnumerable<FilterReturnDataSimple> Data { get; set; }
    }
}
