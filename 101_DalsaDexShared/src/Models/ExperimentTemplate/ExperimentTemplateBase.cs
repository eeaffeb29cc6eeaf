/*
 * Holds an experiment template's identity, authorship, dates, stitch overlap, access type,
 * labware, analysis template, status and UI flags. The copy constructor copies every field from
 * another template. LabwareData is the only field rebuilt through its own constructor; the
 * analysis template and the group list are shared with the source.
 */
using DalsaDex.Shared.Models.Analysis;
using DalsaDex.Shared.Models.Labware;
using System;
using System.Collections.Generic;

namespace DalsaDex.Shared.Models.ExperimentTemplate
{
    [Serializable]
    public class ExperimentTemplateBase
    {
        public ExperimentTemplateBase()
        {
        }

        /// <summary>
        /// template must be non-null, since its members are read directly. ExperimentTemplateRep's
        /// copy constructor runs this first and then replaces the shared AnalysisTemplate with a
        /// copy.
        /// </summary>
        public ExperimentTemplateBase(ExperimentTemplateBase template)
        {
            Id = template.Id;
            Name = template.Name;
            Description = template.Description;
            Creator = template.Creator;
            DateCreated = template.DateCreated;
            Modifier = template.Modifier;
            DateModified = template.DateModified;
            StichOverlap = template.StichOverlap;
            AccessType = template.AccessType;
            Colorimetric = template.Colorimetric;
            LabwareData = new LabwareData(template.LabwareData);
            AnalysisTemplate = template.AnalysisTemplate;
            Status = template.Status;
            Favorite = template.Favorite;
            CanDelete = template.CanDelete;
            AnalysisTemplatesGroups = template.AnalysisTemplatesGroups;
            Avatar = template.Avatar;
        }

        public string Id { get; set; }
        public string Name { get; set; }
        public string Description { get; set; }
        public string Creator { get; set; }
        /// <summary>
        /// Nullable, so a template can lack either date.
        /// </summary>
        public DateTime? DateCreated { get; set; }
        public string Modifier { get; set; }
        public DateTime? DateModified { get; set; }
        public int StichOverlap { get; set; }
        public AccessType AccessType { get; set; }
        public bool Colorimetric { get; set; }       

        public LabwareData LabwareData { get; set; }
        public AnalysisTemplateRep AnalysisTemplate { get; set; }
        public ExperimentStatus Status { get; set; }
        public bool? Favorite { get; set; }
        public bool CanDelete { get; set; }
        public ICollection<string> AnalysisTemplatesGroups { get; set; }
        public string Avatar { get; set; }
    }
}
