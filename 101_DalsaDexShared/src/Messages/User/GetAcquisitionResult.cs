/*
 * Result wrapping a single acquisition model for a GetAcquisition request.
 */
using DalsaDex.Shared.Models.ExperimentTemplate;
using System;

namespace DalsaDex.Shared.Messages.User
{
    [Serializable]
    public sealed class GetAcquisitionResult
    {
        public Acquisition Acquisition { get; set; }
    }
}
