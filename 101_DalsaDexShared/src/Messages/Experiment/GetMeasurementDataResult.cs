using System;
using System.Collections.Generic;
using DalsaDex.Shared.Models.Experiment;

namespace DalsaDex.Shared.Messages.Experiment
{
    /// <summary>
    /// Measurement data rows for a query; Measurements stays null unless set.
    /// </summary>
    [Serializable]
    public class GetMeasurementDataResult
    {
        public ICollection<AnalysisSummaryDataMeasurementData> Measurements { get; set; }
    }
}
