/*
 * One group of cells: the intervals that define the group for each data type, the total cell
 * count, the counts per selection and an optional Index.
 */
using System;
using System.Collections.Generic;

namespace DalsaDex.Shared.Models.Experiment
{
    [Serializable]
    public class CellGrouppedReturnDataItem
    {
        public List<CellGroupInterval> GroupDataTypes { get; set; }
        public int CellCount { get; set; }
        public List<int> SelectionCellCounts { get; set; }
        public int? Index { get; set; }
    }
}
