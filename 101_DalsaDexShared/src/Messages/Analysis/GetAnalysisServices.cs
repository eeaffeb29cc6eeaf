/*
 * Serializable request holding only the acquisition token id to look services up for.
 */
using System;

namespace DalsaDex.Shared.Messages.Analysis
{
    [Serializable]
    public class GetAnalysisServices
    {
        public string AcquisitionTokenId { get; set; }
    }
}
