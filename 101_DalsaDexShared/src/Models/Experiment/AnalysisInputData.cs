/*
 * One analysis input value, typed by a data-type GUID, optionally tied to a channel number, and
 * stored as a string.
 */
using System;

namespace DalsaDex.Shared.Models.Experiment
{
    [Serializable]
    public class AnalysisInputData
    {
        public Guid Id { get; set; }
        public Guid AnalysisDataTypeId { get; set; }
        public int? ChannelNumber { get; set; }
        public String Value { get; set; }
    }
}
