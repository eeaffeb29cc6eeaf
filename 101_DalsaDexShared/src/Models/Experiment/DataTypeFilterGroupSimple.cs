/*
 * Data-type range filter that adds a GroupCount to the inherited id and bounds.
 */
using System;

namespace DalsaDex.Shared.Models.Experiment
{
    [Serializable]
    public class DataTypeFilterGroupSimple : DataTypeFilterSimple
    {       
        public int GroupCount { get; set; }
    }
}
