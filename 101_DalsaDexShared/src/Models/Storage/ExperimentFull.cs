/*
 * Full view of an experiment: the base fields plus favorite and image flags, analyses, zones and
 * sub-zones, labware, acquisition details, shared users and histogram bounds.
 */
namespace DalsaDex.Shared.Models.Storage
{
    using System;
    using System.Collections.Generic;
    using Experiment;
    using Labware;

    [Serializable]
    public class ExperimentFull : ExperimentBase
    {
        public bool Favorite { get; set; }

        public bool HasImages { get; set; }

        public ICollection<AnalysisBase> Analyses { get; set; }

        public ICollection<ZoneInfo> Zones { get; set; }

        public ICollection<SubZoneInfo> SubZones { get; set; }

        public LabwareModelExp Labware { get; set; }

        public LabwareData LabwareData { get; set; }

        public AcquisitionFull Acquisition { get; set; }

        public ICollection<string> SharedUsers { get; set; }

        public ICollection<HistogramMinMax> HistogramMinMax { get; set; }

        public ExperimentFull()
        {
        }

        /// <summary>
        /// Copies only the base fields. Every collection and reference added here stays null, and
        /// both flags stay false until set.
        /// </summary>
        public ExperimentFull(ExperimentBase exp)
            : base(exp)
        {
        }
    }
}
