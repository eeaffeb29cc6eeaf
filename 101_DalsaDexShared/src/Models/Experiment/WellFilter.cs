using System;
using System.Collections.Generic;

namespace DalsaDex.Shared.Models.Experiment
{
    /// <summary>
    /// Составной фильтр лунки, обрабывается по ИЛИ, реализует другое измерение WellFilterAnd
    /// </summary>
    [Serializable]
    public class WellFilter
    {
        /// <summary>
        /// Измерение
        /// </summary>
        public IEnumerable<WellFilterAnd> Data { get; set; } = new List<WellFilterAnd>();
    }
}
