/*
 * Full experiment template: it adds labware model, target areas, users, objective range, default
 * objective, autofocus range, exposure and focus defaults, channels and TL order to the base
 * fields. Validation attributes from the experiment-template validation namespace are attached
 * under the keys exposure, channels, focus and LabwareData. The copy constructor runs the base
 * copy, fills the Rep-only fields when the source is itself a Rep, and then forces custom
 * acquisition and analysis modes for slide labware.
 */
using DalsaDex.Shared.Helpers;
using DalsaDex.Shared.Models.Analysis;
using DalsaDex.Shared.Models.Channels;
using DalsaDex.Shared.Models.Labware;
using DalsaDex.Shared.Models.Library;
using DalsaDex.Shared.Validations.ExperimentTemplate;
using Newtonsoft.Json;
using System;
using System.Collections.Generic;
using System.Linq;

namespace DalsaDex.Shared.Models.ExperimentTemplate
{
    [Serializable]
    [ExposureConstraint("exposure")]
    [ChannelConstraint("channels")]
    [FocusConstraint("focus")]
    [LabwareDataConstraint("LabwareData")]
    public class ExperimentTemplateRep : ExperimentTemplateBase
    {
        /// <summary>
        /// The initializer runs before either constructor body, so a template built from a plain
        /// base keeps DoAnalysis true.
        /// </summary>
        [JsonProperty(Order = 1)]
        public bool DoAnalysis { get; set; } = true;

        public ExperimentTemplateRep()
        {
            minChannels = 1;
            TlOrder = TlOrderEnum.Last;
            TargetAreas = new TargetAreas();
            Users = new List<string>();
        }

        /// <summary>
        /// With a plain ExperimentTemplateBase source, only minChannels 1 and a new TargetAreas are
        /// set here: TlOrder keeps the enum's default value rather than Last, and Users and
        /// Channels stay null. Copying a Rep with minChannels 3 gives 3, because the Rep branch
        /// overwrites the fallback.
        /// </summary>
        public ExperimentTemplateRep(ExperimentTemplateBase template) : base(template)
        {
            minChannels = 1;
            TargetAreas = new TargetAreas();
            
            var templateRep = template as ExperimentTemplateRep;
            if (templateRep != null)
            {
                ObjectiveDefault = templateRep.ObjectiveDefault;
                ObjectiveMagnificationMin = templateRep.ObjectiveMagnificationMin;
                ObjectiveMagnificationMax = templateRep.ObjectiveMagnificationMax;
                FocusDefault = templateRep.FocusDefault;
                ExposureDefault = templateRep.ExposureDefault;
                AutofocusRangeId = templateRep.AutofocusRangeId;   
                // Each channel is rebuilt through ChannelUiModel's copy constructor into a new
                // array; the source's Channels must not be null, because Select throws on a null
                // sequence.
                Channels = templateRep.Channels.Select(c => new ChannelUiModel(c)).ToArray();
                minChannels = templateRep.minChannels;
                TlOrder = templateRep.TlOrder;
                if (templateRep.LabwareModel != null)
                {
                    LabwareModel = new LabwareModel(templateRep.LabwareModel);
                }
                TargetAreas = new TargetAreas(templateRep.TargetAreas);
                Filters = templateRep.Filters;
                RecommendedLabwares = templateRep.RecommendedLabwares;
                Users = templateRep.Users;
                ExperimentUsers = templateRep.ExperimentUsers;
                ExperimentPublic = templateRep.ExperimentPublic;
                // Replaces the AnalysisTemplate reference that the base copy shared with a new
                // AnalysisTemplateRep, whose collections are still shared with the source's.
                AnalysisTemplate = templateRep.AnalysisTemplate != null ? new AnalysisTemplateRep(templateRep.AnalysisTemplate) : null;
                ExperimentId = templateRep.ExperimentId;
                DoAnalysis = templateRep.DoAnalysis;
            }

            // Reads the source's LabwareData, not this copy's. It runs after TargetAreas is set,
            // so the copy cannot overwrite the forced Custom modes.
            if (template.LabwareData.Type == LabwareCategory.Slide)
            {
                TargetAreas.AcquisitionMode = AcquisitionMode.Custom;
                TargetAreas.AnalysisMode = AnalysisMode.Custom;
            }
        }

        public ICollection<string> Filters { get; set; }
        public LabwareModel LabwareModel { get; set; }
        public ICollection<RecommendedLabware> RecommendedLabwares { get; set; }
        public TargetAreas TargetAreas { get; set; }
        public ICollection<string> Users { get; set; }
        public ICollection<string> ExperimentUsers { get; set; }
        public bool ExperimentPublic { get; set; }

        [JsonProperty(Order = 300)]
        public decimal ObjectiveMagnificationMin { get; set; }

        [JsonProperty(Order = 310)]
        public decimal ObjectiveMagnificationMax { get; set; }

        [JsonProperty(Order = 320)]
        public ObjectiveModel ObjectiveDefault { get; set; }

        [JsonProperty(Order = 325)]
        public string AutofocusRangeId { get; set; }

        [JsonProperty(Order = 330)]
        public Exposure ExposureDefault { get; set; }

        [JsonProperty(Order = 340)]
        public Focus FocusDefault { get; set; }

        [JsonProperty(Order = 350)]
        public int minChannels { get; set; }

        [JsonProperty(Order = 360)]
        public ICollection<ChannelUiModel> Channels { get; set; }

        public TlOrderEnum TlOrder { get; set; }

        [JsonProperty(Order = 370)]
        public string ExperimentId { get; set; }
    }
}
