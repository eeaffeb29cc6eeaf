/*
 * Sealed serializable reply with getter-only template and recent lists, set once in the
 * constructor.
 */
using System;
using System.Collections.Generic;
using DalsaDex.Shared.Models.ExperimentTemplate;
using DalsaDex.Shared.Models.User;

namespace DalsaDex.Shared.Messages.ExperimentTemplate
{
    [Serializable]
    public sealed class GetExperimentTemplatesResult
    {
        /// <summary>
        /// Json.NET builds instances through this constructor because the properties have no
        /// setters; recent must be non-null, while templates may be null.
        /// </summary>
        [Newtonsoft.Json.JsonConstructor]
        public GetExperimentTemplatesResult(ICollection<ExperimentTemplateBase> templates, ICollection<RecentModel> recent)
        {
            if (recent == null)
            {
                throw new ArgumentNullException("recent");
            }

            this.Recent = recent;
            this.Templates = templates;
        }

        public ICollection<ExperimentTemplateBase> Templates { get; }

        public ICollection<RecentModel> Recent { get; }
    }
}
