/*
 * Serializable request carrying only the string Id of the analysis service to delete.
 */
using System;

namespace DalsaDex.Shared.Messages.Analysis
{
    [Serializable]
    public class DeleteAnalysisService
    {
        public string Id { get; set; }
    }
}
