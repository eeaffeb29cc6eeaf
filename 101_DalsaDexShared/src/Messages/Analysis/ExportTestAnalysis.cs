/*
 * Serializable request naming an acquisition token id and the AnalysisResultType to export.
 */
using System;

namespace DalsaDex.Shared.Messages.Analysis
{
    [Serializable]
    public class ExportTestAnalysis
    {
        public string AcquisitionTokenId { get; set; }
        public AnalysisResultType ExportType { get; set; }
    }
}
