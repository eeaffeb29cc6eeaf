/*
 * Serializable update for one experiment, holding total and analysed file counts, zero by default,
 * and a monitoring status.
 */
using System;

namespace DalsaDex.Shared.Messages.Experiment
{
    [Serializable()]
    public class UpdateAnalisedFilesCount
    {
        public string ExperimentId { get; set; }

        public Int32 TotalAnalysingFilesCount { get; set; }

        public Int32 AnalisedFilesCount { get; set; }

		public MonitoringIntStatus Status { get; set; }
	}
}
