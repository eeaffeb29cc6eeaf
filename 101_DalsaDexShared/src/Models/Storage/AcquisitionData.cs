/*
 * Acquisition summary in which every field is nullable, so each one can be left unset.
 */
namespace DalsaDex.Shared.Models.Storage
{
    using System;
    using Experiment;

    [Serializable]
    public class AcquisitionData
    {
        public AcquisitionType? Type { get; set; }

        public uint? Zones { get; set; }

        public decimal? Objective { get; set; }
    }
}
