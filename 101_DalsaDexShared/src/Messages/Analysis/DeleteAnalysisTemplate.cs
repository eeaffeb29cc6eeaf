/*
 * Immutable serializable request whose constructor rejects a null or empty id with
 * ArgumentException, so every instance holds a non-empty Id.
 */
using System;

namespace DalsaDex.Shared.Messages.Analysis
{
    [Serializable]
    public sealed class DeleteAnalysisTemplate
    {
        public DeleteAnalysisTemplate(string id)
        {
            if (string.IsNullOrEmpty(id))
            {
                throw new ArgumentException("id");
            }

            Id = id;
        }

        public string Id { get; }
    }
}
