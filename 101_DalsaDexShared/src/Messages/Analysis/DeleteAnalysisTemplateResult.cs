/*
 * Immutable serializable reply whose Id is an empty string when no argument is given; a passed
 * null is stored as is.
 */
using System;

namespace DalsaDex.Shared.Messages.Analysis
{
    [Serializable]
    public sealed class DeleteAnalysisTemplateResult
    {
        public DeleteAnalysisTemplateResult(string id = "")
        {
            Id = id;
        }
        public string Id { get; }
    }
}
