/*
 * Serializable message carrying stain, TL and labware type collections, a labware model and id,
 * and an analysis template id alongside its AnalysisTemplateRep.
 */
using System;
using System.Collections.Generic;
using DalsaDex.Shared.Models.Analysis;
using DalsaDex.Shared.Models.ExperimentTemplate;
using DalsaDex.Shared.Models.Labware;
using DalsaDex.Shared.Models.Library;

namespace DalsaDex.Shared.Messages.ExperimentTemplate
{
    [Serializable]
    public class GetValidationData
    {
        public GetValidationData()
        {
        }

        /// <summary>
        /// Stores the analysisId argument in the string property AnalysisTemplate; the
        /// AnalysisTemplateRep is held separately in AnalysisTemplateModel.
        /// </summary>
        public GetValidationData(string labwareId, string analysisId)
        {
            LabwareId = labwareId;
            AnalysisTemplate = analysisId;
        }
        /// <summary>
        /// Not set by either constructor; these collections stay null unless assigned.
        /// </summary>
        public ICollection<StainRepositoryModel> Stains { get; set; }
        public ICollection<TlRepositoryModel> TLs { get; set; }
        public ICollection<LabwareType> LabwareTypes { get; set; }

        public LabwareModel Labware { get; set; }
        public string LabwareId { get; set; }

        public string AnalysisTemplate { get; set; }
        public AnalysisTemplateRep AnalysisTemplateModel { get; set; }


    }
}
