/*
 * Generic request to remove an item from an experiment. The experiment is addressed by an
 * UpdateExperiment model built from its id. The message carries the item's Guid and optional data
 * of type T, and the parameterless constructor leaves Model unset.
 */
using DalsaDex.Common.Messages;
using DalsaDex.Common.Messages.Context;
using System;

namespace DalsaDex.Shared.Messages.Storage
{
    [Serializable]
    public class RemoveFromExperiment<T> : RequestMessage<UpdateExperiment>
    {
        public RemoveFromExperiment()
        {            
        }

        public RemoveFromExperiment(string experimentId, IExecutionContext context) : base(context)
        {
            Model = new UpdateExperiment() { ExperimentId = experimentId };
        }

        public Guid Id { get; set; }
        public T Data { get; set; }
    }
}
