/*
 * Serializable request that identifies one experiment by its string id.
 */
using System;

namespace DalsaDex.Shared.Messages.Storage
{
    [Serializable]
    public class GetExperimentReference
    {
        public string ExperimentId { get; set; }
    }
}
