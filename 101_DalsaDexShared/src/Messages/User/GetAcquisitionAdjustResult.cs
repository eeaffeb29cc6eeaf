/*
 * Result holding the list of zones for an acquisition adjust request.
 */
using DalsaDex.Shared.Models.ExperimentTemplate;
using System;
using System.Collections.Generic;

namespace DalsaDex.Shared.Messages.User
{
    [Serializable]
    public sealed class GetAcquisitionAdjustResult
    {
        public IList<Zone> Zones { get; set; }
    }        
}
