/*
 * Request for a full experiment view, carrying the experiment and analysis ids, the favorite flag,
 * the histogram threshold range, stain changes, stains and Tls. It also carries an actor reference
 * and a GetExperimentFullContinue, the result shape declared next to it. A response can therefore
 * travel inside the request while it is being assembled.
 */
using DalsaDex.Common.Akka.Interfaces;
using DalsaDex.Shared.Models;
using DalsaDex.Shared.Models.Library;
using DalsaDex.Shared.Models.User;
using System;
using System.Collections.Generic;

namespace DalsaDex.Shared.Messages.Storage
{
    [Serializable]
    public class GetExperimentFull
    {
        public string ExperimentId { get; set; }
        public bool Favorite { get; set; }
        public Range AutoHistogramThreshold { get; set; }
        public IList<StainChange> StainChanges { get; set; }
        public IEnumerable<StainUiModel> Stains { get; set; }
        public IEnumerable<TlRepositoryModel> Tls { get; set; }
        public string AnalysisId { get; set; }
        public IActor NextImagesActor { get; set; }
        public GetExperimentFullContinue AssembledResponse { get; set; }
    }
}
