/*
 * Display form of an analysis input. It holds a name, a value type and the value as a string,
 * without the ids that AnalysisInputData holds.
 */
using System;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace DalsaDex.Shared.Models.Experiment
{
    [Serializable]
    public class AnalysisInputDataUI
    {
        public string Name { get; set; }
        public DataTypeValueType DataType { get; set; }
        public string Value { get; set; }
    }
}
