/*
 * Message carrying already loaded experiment templates. A null collection throws
 * ArgumentNullException without a parameter name, but an empty one is accepted. The reference is
 * read-only afterwards.
 */
using DalsaDex.Shared.Models.ExperimentTemplate;
using System;
using System.Collections.Generic;

namespace DalsaDex.Shared.Messages.User
{
	[Serializable]
    public sealed class GetUserExperimentTemplates
    {
        public GetUserExperimentTemplates(ICollection<ExperimentTemplateBase> loadedTemplates)
        {
            if (loadedTemplates == null)
            {
                throw new ArgumentNullException();
            }
            this.LoadedTemplates = loadedTemplates;
        }

        public ICollection<ExperimentTemplateBase> LoadedTemplates { get; }
    }
}
