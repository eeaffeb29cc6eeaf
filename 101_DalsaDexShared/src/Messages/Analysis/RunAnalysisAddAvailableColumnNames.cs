/*
 * Serializable message carrying column names, an analysis id and a collection of segmentation
 * items.
 */
using System;
using System.Collections.Generic;
using DalsaDex.Shared.Models.Analysis;

namespace DalsaDex.Shared.Messages.Analysis
{
    [Serializable]
    public class RunAnalysisAddAvailableColumnNames
    {
        /// <summary>
        /// Leaves ColumnNames null, since that property has no setter and only the other
        /// constructor can fill it.
        /// </summary>
        public RunAnalysisAddAvailableColumnNames()
        { }

        public RunAnalysisAddAvailableColumnNames(IReadOnlyList<string> columnNames)
        {
            this.ColumnNames = columnNames;
        }

        public string AnalysisId { get; set; }
        /// <summary>
        /// Getter-only, so fixed at construction; the list reference is stored as given, not
        /// copied.
        /// </summary>
        public IReadOnlyList<string> ColumnNames { get; }
        public ICollection<SegmentationItem> Segmentations { get; set; }
    }
}
