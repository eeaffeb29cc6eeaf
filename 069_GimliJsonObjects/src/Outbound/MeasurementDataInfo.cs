using System;

namespace Gimli.JsonObjects.Outbound
{
    /// <summary>
    /// A measurement the remote client started: what is read, since when, by whom and its state.
    /// </summary>
    [Serializable]
    public class MeasurementDataInfo
    {
        public string DocumentName { get; set; }

        public string ExperimentName { get; set; }

        public string PlateName { get; set; }

        public string StartTime { get; set; }

        public MeasurementStatus Status { get; set; }

        public GxpUser User { get; set; }
    }
}
