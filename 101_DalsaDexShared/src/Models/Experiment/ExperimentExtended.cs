/*
 * Extends ExperimentBase with labware data (category, section counts in X and Y, name), the
 * HasImages and Shared flags, an acquisition type, a stitch overlap, an objective and a count of
 * acquired zones. The copy constructor first lets ExperimentBase copy its own fields. Then, only
 * if the source is an ExperimentExtended, it copies all ten extra properties. From a plain
 * ExperimentBase they stay null or false.
 */
using System;
using DalsaDex.Shared.Models.Labware;

namespace DalsaDex.Shared.Models.Experiment
{
    [Serializable]
    public class ExperimentExtended : ExperimentBase
    {
        public ExperimentExtended()
        {
        }

        public ExperimentExtended(ExperimentBase exp)
            : base(exp)
        {
            // For a plain ExperimentBase the as-cast gives null, so the early return leaves every
            // property declared here at its default value.
            ExperimentExtended ex = exp as ExperimentExtended;
            if (ex == null)
                return;

            LabwareType = ex.LabwareType;
            LabwareSectionsX = ex.LabwareSectionsX;
            LabwareSectionsY = ex.LabwareSectionsY;
            LabwareName = ex.LabwareName;

            HasImages = ex.HasImages;
            Shared = ex.Shared;
            AcquisitionType = ex.AcquisitionType;
            StichOverlap = ex.StichOverlap;
            Objective = ex.Objective;
            AcquiredZones = ex.AcquiredZones;
        }

        public LabwareCategory? LabwareType
        {
            get;
            set;
        }

        public uint? LabwareSectionsX
        {
            get;
            set;
        }

        public uint? LabwareSectionsY
        {
            get;
            set;
        }

        public string LabwareName
        {
            get;
            set;
        }

        public bool HasImages
        {
            get;
            set;
        }

        public bool Shared
        {
            get;
            set;
        }

        public AcquisitionType? AcquisitionType
        {
            get;
            set;
        }

        public int? StichOverlap
        {
            get;
            set;
        }

        public decimal? Objective
        {
            get;
            set;
        }

        public uint? AcquiredZones
        {
            get;
            set;
        }
    }
}
