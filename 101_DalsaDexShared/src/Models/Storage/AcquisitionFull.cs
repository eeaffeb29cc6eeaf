/*
 * Extends AcquisitionExp with a sequence of extended image channels and a histogram minimum and
 * maximum.
 */
namespace DalsaDex.Shared.Models.Storage
{
    using System;
    using System.Collections.Generic;
    using Experiment;

    [Serializable]
    public sealed class AcquisitionFull : AcquisitionExp
    {
        public IEnumerable<ImageChannelExpExtended> Channels { get; set; }
        
        public int HistogramMin { get; set; }

        public int HistogramMax { get; set; }

        public AcquisitionFull()
        {
        }

        /// <summary>
        /// The base copy runs before this null check. Channels stays null and both histogram bounds
        /// stay 0 until they are set after construction.
        /// </summary>
        public AcquisitionFull(AcquisitionExp acquisition)
            : base(acquisition)
        {
            if (acquisition == null)
            {
                throw new ArgumentNullException("acquisition");
            }
        }
    }
}
