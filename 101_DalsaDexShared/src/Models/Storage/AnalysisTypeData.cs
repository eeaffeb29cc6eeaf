/*
 * Wraps a single analysis type as a string.
 */
namespace DalsaDex.Shared.Models.Storage
{
    using System;
    
    [Serializable]
    public class AnalysisTypeData
    {
        public string Type { get; set; }
    }
}
