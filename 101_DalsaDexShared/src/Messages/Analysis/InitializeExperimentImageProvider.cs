/*
 * Extends the base image-provider initialization with an execution context, an experiment id and
 * an actor reference for that experiment.
 */
using System;
using DalsaDex.Common.Akka.Interfaces;
using DalsaDex.Common.Messages.Context;

namespace DalsaDex.Shared.Messages.Analysis
{
    [Serializable]
    public class InitializeExperimentImageProvider : InitializeImageProviderBase
    {
        public IExecutionContext ExecutionContext { get; set; }
        public string ExperimentId { get; set; }
        public IActor ExperimentRef { get; set; }
    }
}
