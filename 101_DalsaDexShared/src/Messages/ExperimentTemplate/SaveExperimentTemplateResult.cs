/*
 * Sealed serializable reply returning an ExperimentTemplateRep, set once by the constructor and
 * read-only afterwards; null is stored as given.
 */
using System;
using DalsaDex.Shared.Models.ExperimentTemplate;

namespace DalsaDex.Shared.Messages.ExperimentTemplate
{
    [Serializable]
    public sealed class SaveExperimentTemplateResult
    {
        public SaveExperimentTemplateResult(ExperimentTemplateRep template)
        {
            Template = template;
        }

        public ExperimentTemplateRep Template { get; }
    }
}
