/*
 * Serializable message that wraps an experiment repository instance as its only field.
 */
using DalsaDex.Shared.Interfaces.Experiment;
using System;

namespace DalsaDex.Shared.Messages.Storage
{
	[Serializable]
    public class GetExperimentRepository
    {
        public IExperimentRepository ExperimentRepository { get; set; }
    }
}
