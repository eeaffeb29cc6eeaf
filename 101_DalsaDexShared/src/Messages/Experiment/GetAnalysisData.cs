/*
 * Sealed serializable request naming the analysis by its AnalysisId.
 */
using System;

namespace DalsaDex.Shared.Messages.Experiment
{
    [Serializable]
    public sealed class GetAnalysisData
    {
        public string AnalysisId { get; set; }
    }
}
