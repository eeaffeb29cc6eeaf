/*
 * Serializable reply bundling an analysis template, the extended analysis and collections of
 * input, measurement and aggregate data with two zone lists. Measurement and Aggregate share the
 * AnalysisAggregateDataUI type, and Zones and BaseZones share SubZoneInfo. None of the collections
 * is initialised, so each may be null.
 */
using System;
using System.Collections.Generic;
using DalsaDex.Shared.Models.Analysis;
using DalsaDex.Shared.Models.Experiment;
using DalsaDex.Shared.Models.Storage;

namespace DalsaDex.Shared.Messages.Experiment
{
    [Serializable]
    public class GetAnalysisDataResult
    {
        public AnalysisTemplateRep AnalysisTemplate { get; set; }
        public AnalysisExtended Analysis { get; set; }

        public ICollection<AnalysisInputDataUI> Input { get; set; }
        public ICollection<AnalysisAggregateDataUI> Measurement { get; set; }
        public ICollection<AnalysisAggregateDataUI> Aggregate { get; set; }
        public ICollection<SubZoneInfo> Zones { get; set; }
        public ICollection<SubZoneInfo> BaseZones { get; set; }
    }
}
