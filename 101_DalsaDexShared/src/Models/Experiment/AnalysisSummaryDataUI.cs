/*
 * Display form of one summary data type: its name and id as strings, plus its string value for
 * each zone.
 */
using System;
using System.Collections.Generic;

namespace DalsaDex.Shared.Models.Experiment
{
    [Serializable]
    public class AnalysisSummaryDataUI
    {
        public string Name { get; set; }
        public string DataTypeId { get; set; }
        public IEnumerable<AnalysisSummaryDataMeasurementData> Zones { get; set; }
    }
}
