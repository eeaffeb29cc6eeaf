/*
 * Serializable named parameter with a display title and a sequence of float values carried as its
 * vector data.
 */
using System;
using System.Collections.Generic;

namespace DalsaDex.Shared.Models.Analysis
{
    [Serializable]
    public class AlgorithmParameter
    {
        #region Properties
        public string ParameterName { get; set; }
        public string ParameterTitle { get; set; }
        public IEnumerable<float> VectorData { get; set; }
        #endregion
    }
}
