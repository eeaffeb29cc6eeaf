/*
 * Serializable message that carries only an experiment identifier, as a string.
 */
using System;

namespace DalsaDex.Shared.Messages.Storage
{
    [Serializable]
    public class AcquisitionAdded
    {
        public string ExperimentId { get; set; }
    }
}
