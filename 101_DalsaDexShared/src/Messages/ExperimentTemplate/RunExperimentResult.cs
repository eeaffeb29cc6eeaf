/*
 * Serializable reply giving an id and its ExpermentStateEnum status.
 */
using System;

namespace DalsaDex.Shared.Messages.ExperimentTemplate
{
    [Serializable]
    public class RunExperimentResult
    {
        public string Id { get; set; }
        public ExpermentStateEnum Status { get; set; }
    }
}
