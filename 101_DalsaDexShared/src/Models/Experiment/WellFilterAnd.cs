using System;
using System.Collections.Generic;

namespace DalsaDex.Shared.Models.Experiment
{
    /// <summary>
    /// Составной фильтр лунки, обрабывается по И
    /// 1 измерение
    /// </summary>
    [Serializable]
    public class WellFilterAnd
    {
        /// <summary>
        /// Исключить, иначе включить to include
        /// </summary>
        public bool Exclude { get; set; }

        /// <summary>
        /// All filters in one group must match together; the WellFilter holding these groups
        /// combines them by OR.
        /// </summary>
        public IEnumerable<DataTypeFilterSimple> Filters { get; set; } = new List<DataTypeFilterSimple>();

        /// <summary>
        /// Zones this group applies to; empty by default.
        /// </summary>
        public IEnumerable<int> Zones { get; set; } = new List<int>();
    }
}
