/*
 * Adds a string value, SValue, next to the inherited float Value.
 */
using System;

namespace DalsaDex.Shared.Models.Experiment
{
    [Serializable]
    public class AnalysisSummaryDataExtended : AnalysisSummaryData
    {
        public string SValue { get; set; }        
    }
}
