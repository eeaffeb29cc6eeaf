/*
 * Sealed serializable request naming an experiment template by id, with optional flags for adding
 * missing labware and stains and a slot for the loaded ExperimentTemplateRep.
 */
using System;
using DalsaDex.Shared.Models.ExperimentTemplate;

namespace DalsaDex.Shared.Messages.ExperimentTemplate
{
    [Serializable]
    public sealed class GetExperimentTemplate
    {
        /// <summary>
        /// Leaves TemplateId null; its setter is private, so only the other constructor can set it.
        /// </summary>
        public GetExperimentTemplate()
        {
        }

        /// <summary>
        /// Rejects a null or empty templateId with ArgumentException; both nullable flags are
        /// stored as given, null included.
        /// </summary>
        public GetExperimentTemplate(string templateId, bool? addLabwareIfMissing, bool? addStainsIfMissing)
        {
            if (string.IsNullOrEmpty(templateId))
            {
                throw new ArgumentException("templateId");
            }

            TemplateId = templateId;
            AddLabwareIfMissing = addLabwareIfMissing;
            AddStainsIfMissing = addStainsIfMissing;
        }

        public string TemplateId { get; private set; }
        /// <summary>
        /// Public setter, so the template can be attached to the same instance after construction.
        /// </summary>
        public ExperimentTemplateRep Template { get; set; }
        public bool? AddLabwareIfMissing
        {
            get; set;
        }
        public bool? AddStainsIfMissing
        {
            get; set;
        }
    }
}
