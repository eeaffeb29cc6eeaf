using System;
using System.Collections.Generic;
using System.Linq;

namespace DalsaDex.Shared.Models.ExperimentTemplate
{
    /// <summary>
    /// Describes target slide zones or well plate wells for acquisition and analysis.
    /// Biological Workstations organize laboratory tasks around folders called datasets.
    /// Datasets have a containerized structure in which data is collected during high-content screening procedures.
    /// One dataset contains all the data related to one or more plates, such as well plate layout, image channels,
    /// captured images, protocol information, analysis parameters and of course all the results of each machine-vision analysis route.
    /// </summary>
    [Serializable]
    public class TargetAreas
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="TargetAreas"/> class.
        /// </summary>
        public TargetAreas()
        {
            // A new instance starts in Custom mode for both acquisition and analysis, with no
            // zones or wells set.
            AcquisitionMode = AcquisitionMode.Custom;
            AnalysisMode = AnalysisMode.Custom;
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="TargetAreas"/> class.
        /// </summary>
        /// <param name="src">The source.</param>
        public TargetAreas(TargetAreas src)
        {
            // A null source produces default enum values, not the Custom defaults set by the
            // parameterless constructor, and leaves every collection null.
            if (src != null)
            {
                AreasLocked = src.AreasLocked;
                WellsLocked = src.WellsLocked;
                AcquisitionMode = src.AcquisitionMode;
                AnalysisMode = src.AnalysisMode;
                // Each zone is copied into a new object, so editing a zone in the copy does not
                // change the source.
                if (src.Zones != null)
                    Zones = (from z in src.Zones
                                  select new Zone(z)).ToList();
                // The well indexes are ints, so materializing them into a new list makes the copy
                // fully independent of the source.
                if (src.Wells != null)
                    Wells = (from w in src.Wells
                             select w).ToList();
                if (src.AnalysisWells != null)
                    AnalysisWells = (from w in src.AnalysisWells
                                     select w).ToList();
            }
        }

        /// <summary>
        /// Gets or sets the zones to acquire.
        /// </summary>
        /// <value>
        /// The zones to acquire.
        /// </value>
        public IEnumerable<Zone> Zones { get; set; }

        /// <summary>
        /// Gets or sets the list of wells to acquire.
        /// </summary>
        /// <value>
        /// The wells to acquire.
        /// </value>
        public IEnumerable<int> Wells { get; set; }

        /// <summary>
        /// Gets or sets the analysis wells.
        /// </summary>
        /// <value>
        /// The wells to analyze.
        /// </value>
        public IEnumerable<int> AnalysisWells { get; set; }

        /// <summary>
        /// Gets or sets the acquisition mode (Slides or Wells).
        /// </summary>
        public AcquisitionMode AcquisitionMode { get; set; }

        /// <summary>
        /// Gets or sets the analysis mode (Slides or Wells).
        /// </summary>
        public AnalysisMode AnalysisMode { get; set; }

        /// <summary>
        /// Gets or sets a value indicating whether zone/wells are locked in optical reader (to 2.x Biological Workstation)
        /// </summary>
        public bool AreasLocked { get; set; }

        /// <summary>
        /// Gets a value indicating whether is locked. Backward compatibility with InCell files.
        /// </summary>
        public bool WellsLocked { get; set; }
    }
}
