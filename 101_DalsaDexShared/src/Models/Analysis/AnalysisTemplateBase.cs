/*
 * Carries the identifying and display fields of an analysis template. JsonProperty Order fixes
 * their position in serialized output, from Id at 0 to Avatar at 60, and the copy constructor
 * copies all seven fields from another template.
 */
using Newtonsoft.Json;
using System;

namespace DalsaDex.Shared.Models.Analysis
{
    [Serializable]
    public class AnalysisTemplateBase
    {
        public AnalysisTemplateBase()
        {
        }

        /// <summary>
        /// template must not be null, since its members are read directly; every field is copied by
        /// plain assignment.
        /// </summary>
        public AnalysisTemplateBase(AnalysisTemplateBase template)
        {
            Id = template.Id;
            Group = template.Group;
            Module = template.Module;
            Title = template.Title;
            Description = template.Description;
            AccessType = template.AccessType;
            Avatar = template.Avatar;
        }

        [JsonProperty(Order = 0)]
        public string Id { get; set; }

        [JsonProperty(Order = 10)]
        public string Module { get; set; }

        [JsonProperty(Order = 20)]
        public string Title { get; set; }

        [JsonProperty(Order = 30)]
        public string Group { get; set; }

        [JsonProperty(Order = 40)]
        public string Description { get; set; }

        [JsonProperty(Order = 50)]
        public ExperimentTemplate.AccessType AccessType { get; set; }

        [JsonProperty(Order = 60)]
        public string Avatar { get; set; }
    }
}
