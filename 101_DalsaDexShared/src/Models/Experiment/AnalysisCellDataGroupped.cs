using System;
using System.Collections.Generic;

namespace DalsaDex.Shared.Models.Experiment
{
    /// <summary>
    /// Reading the values for one cell data type
    /// </summary>
    [Serializable]
    public class DataForGrouppedCells
    {
        /// <summary>
        /// Gets or sets the index of the interval.
        /// </summary>
        public int IntervalIndex { get; set; }

        /// <summary>
        /// Gets or sets the minimum value.
        /// </summary>
        public float MinValue { get; set; }

        /// <summary>
        /// Gets or sets the maximum value.
        /// </summary>
        public float MaxValue { get; set; }
    }

    /// <summary>
    /// Represents a DTO for Cells grouped by different AnalysisClassifiers (used in Chart reports).
    /// </summary>
    [Serializable]
    public class AnalysisCellDataGroupped
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="AnalysisCellDataGroupped"/> class.
        /// </summary>
        public AnalysisCellDataGroupped()
        {
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="AnalysisCellDataGroupped"/> class.
        /// </summary>
        /// <param name="selectionCount">The selection count.</param>
        public AnalysisCellDataGroupped(int selectionCount)
        {
            // Fills the list with one zero counter per selection, so that indexed updates work
            // immediately. For example, 3 gives [0, 0, 0]; a negative count throws.
            SelectionCellCounts = new List<int>(new int[selectionCount]);
            GroupDataTypes = new Dictionary<int, DataForGrouppedCells>();
        }

        /// <summary>
        /// Gets or sets the group data types.
        /// the values = ValueType(int) and Value(int[classifierCount])
        /// </summary>
        public Dictionary<int, DataForGrouppedCells> GroupDataTypes { get; set; }

        /// <summary>
        /// Gets or sets the total cell count.
        /// </summary>
        public int CellCount { get; set; }

        /// <summary>
        /// Gets or sets the number of cells in each analysis classifier.
        /// </summary>
        public List<int> SelectionCellCounts { get; set; }
    }
}
