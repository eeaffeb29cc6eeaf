/*
 * Serializable reply with plain and grouped cell data, legends, a grouping flag and a zone
 * numbering value.
 */
using System;
using System.Collections.Generic;
using DalsaDex.Shared.Models.Experiment;

namespace DalsaDex.Shared.Messages.Experiment
{
    [Serializable]
    public class GetCellDataResult
    {
        /// <summary>
        /// The three sequences start as empty lists through property initialisers, so they are
        /// non-null unless reassigned.
        /// </summary>
        public IEnumerable<CellFilterReturnDataItem> CellData { get; set; } = new List<CellFilterReturnDataItem>();
        public IEnumerable<CellGrouppedReturnDataItem> CellDataGroupped { get; set; } = new List<CellGrouppedReturnDataItem>();

        /// <summary>
        /// Nothing in the class ties this flag to which of the two sequences is filled.
        /// </summary>
        public bool DataIsGroupped { get; set; }
        public IEnumerable<CellDataLegend> Legends { get; set; } = new List<CellDataLegend>();
        public int NumberZoneNoStartCount { get; set; }
    }
}
