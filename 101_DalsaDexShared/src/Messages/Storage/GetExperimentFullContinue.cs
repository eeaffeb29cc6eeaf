/*
 * Result shape for the full experiment request, stored in GetExperimentFull.AssembledResponse. It
 * holds the favorite flag, the analysis id, the full acquisition and the image zone sizes.
 */
using DalsaDex.Shared.Models.Experiment;
using DalsaDex.Shared.Models.Storage;
using System;
using System.Collections.Generic;

namespace DalsaDex.Shared.Messages.Storage
{
    [Serializable]
    public class GetExperimentFullContinue
    {
        public bool Favorite { get; set; }
        public AcquisitionFull Acquisition { get; set; }
        public IEnumerable<ImageZoneSize> ImageZoneSizes { get; set; }
        public string AnalysisId { get; set; }
    }
}
