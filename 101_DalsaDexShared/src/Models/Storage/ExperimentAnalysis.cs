/*
 * Experiment entry for analysis listings. It adds access, favorite, sharing and image flags,
 * cached labware and acquisition summaries, Unix timestamps and stains to the base experiment
 * fields. The two constructors that take a richer type chain to the ExperimentBase constructor.
 * That constructor sets the timestamps and an empty stain list before their own assignments run.
 */
namespace DalsaDex.Shared.Models.Storage
{
    using System;
    using System.Collections.Generic;
    using Experiment;
    using Helpers;

    [Serializable]
    public class ExperimentAnalysis : ExperimentBase
    {
        public DateTime? Accessed { get; set; }

        public bool HasImages { get; set; }

        public bool Shared { get; set; }

        public bool Favorite { get; set; }

        public ICollection<AnalysisExperiment> Analyses { get; set; }

        public CachedLabwareData LabwareData { get; set; }

        public AcquisitionData AcquisitionData { get; set; }

        public long? TimeCreated { get; set; }

        public long? TimeModified { get; set; }

        public IEnumerable<ExperimentStain> Stains { get; set; }
        
        public ExperimentAnalysis()
        {
        }

        /// <summary>
        /// Converts DateCreated and DateModified to Unix timestamps and starts Stains as an empty
        /// list, so Stains is never null after this constructor.
        /// </summary>
        public ExperimentAnalysis(ExperimentBase exp)
            : base(exp)
        {
            TimeCreated = DateTimeHelper.ToUnixTimestamp(exp.DateCreated);
            TimeModified = DateTimeHelper.ToUnixTimestamp(exp.DateModified);
            Stains = new List<ExperimentStain>();
        }

        /// <summary>
        /// LabwareData is built only when at least one of the four labware fields is non-null, and
        /// stays null otherwise. AcquisitionData is always created, even when all three of its
        /// values are null.
        /// </summary>
        public ExperimentAnalysis(ExperimentExtended exp)
            : this((ExperimentBase)exp)
        {
            HasImages = exp.HasImages;
            Shared = exp.Shared;
            if (exp.LabwareName != null || exp.LabwareType != null || exp.LabwareSectionsX != null || exp.LabwareSectionsY != null)
            {
                LabwareData = new CachedLabwareData
                    {
                        Name = exp.LabwareName,
                        SectionsX = exp.LabwareSectionsX,
                        SectionsY = exp.LabwareSectionsY,
                        Type = exp.LabwareType
                    };
            }
            AcquisitionData = new AcquisitionData
                {
                    Objective = exp.Objective,
                    Type = exp.AcquisitionType,
                    Zones = exp.AcquiredZones
                };
        }

        /// <summary>
        /// The chained call first sets Stains to a new list, which is then replaced by the source's
        /// Stains. Every reference property is shared with the source rather than cloned.
        /// </summary>
        public ExperimentAnalysis(ExperimentAnalysis exp)
            : this((ExperimentBase)exp)
        {
            HasImages = exp.HasImages;
            Shared = exp.Shared;
            LabwareData = exp.LabwareData;
            AcquisitionData = exp.AcquisitionData;
            Accessed = exp.Accessed;
            Favorite = exp.Favorite;
            Analyses = exp.Analyses;
            Stains = exp.Stains;
        }
    }
}
