/*
 * Immutable serializable reply whose Id is an empty string when no argument is given; a passed
 * null is stored as is.
 */
using System;

namespace DalsaDex.Shared.Messages.ExperimentTemplate
{
    [Serializable]
    public sealed class DeleteExperimentTemplateResult
    {
        public DeleteExperimentTemplateResult(string id = "")
        {
            Id = id;
        }
        public string Id { get; }
    }
}
