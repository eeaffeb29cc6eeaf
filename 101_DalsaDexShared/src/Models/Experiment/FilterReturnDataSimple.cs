/*
 * One returned data value: a type string with optional string, float and index values.
 */
using System;

namespace DalsaDex.Shared.Models.Experiment
{
    [Serializable]
    public class FilterReturnDataSimple
    {        
        public string Type { get; set; }
        public string SValue { get; set; }
        public float? FValue { get; set; }
        public int? Index { get; set; }
    }
}
