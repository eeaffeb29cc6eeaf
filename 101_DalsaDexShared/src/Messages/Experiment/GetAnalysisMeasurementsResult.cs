/*
 * Serializable reply carrying a collection of DataTypeUI measurements, not initialised here.
 */
using System;
using System.Collections.Generic;
using DalsaDex.Shared.Models.Experiment;

namespace DalsaDex.Shared.Messages.Experiment
{
    [Serializable]
    public class GetAnalysisMeasurementsResult
    {
        public ICollection<DataTypeUI> Measurements { get; set; }
    }
}
