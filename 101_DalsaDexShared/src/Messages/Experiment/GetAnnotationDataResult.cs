/*
 * Serializable reply carrying annotation summary measurements together with an integer zone
 * numbering value.
 */
using System;
using System.Collections.Generic;
using DalsaDex.Shared.Models.Experiment;

namespace DalsaDex.Shared.Messages.Experiment
{
    [Serializable]
    public class GetAnnotationDataResult
    {
        public int NumberZoneNoStartCount { get; set; }
        public ICollection<AnalysisSummaryDataUI> Measurements { get; set; }
    }
}
