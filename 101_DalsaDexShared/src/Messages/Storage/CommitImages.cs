/*
 * Serializable message naming one experiment by id. The parameterless constructor leaves
 * ExperimentId null until it is assigned.
 */
using System;

namespace DalsaDex.Shared.Messages.Storage
{
    [Serializable]
    public class CommitImages
    {
        public CommitImages()
        {
            
        }

        public CommitImages(string experimentId)
        {
            this.ExperimentId = experimentId;
        }

        public string ExperimentId { get; set; }
    }
}
