/*
 * Serializable request wrapping the AnalysisServiceRep to be saved.
 */
using DalsaDex.Shared.Models.Analysis;
using System;

namespace DalsaDex.Shared.Messages.Analysis
{
    [Serializable]
    public class SaveAnalysisService
    {
        public AnalysisServiceRep Service { get; set; }
    }
}
