/*
 * Generic request that adds a payload of type T to one experiment. The experiment is addressed
 * through an UpdateExperiment model built from its id.
 */
using DalsaDex.Common.Messages;
using DalsaDex.Common.Messages.Context;
using System;

namespace DalsaDex.Shared.Messages.Storage
{
    [Serializable]
    public class AddDataToExperiment<T> : RequestMessage<UpdateExperiment>
    {
        public AddDataToExperiment() { }
        public AddDataToExperiment(string experimentId, IExecutionContext context) : base(context)
        {
            // StorageActorId on the model is left unset here.
            Model = new UpdateExperiment() { ExperimentId = experimentId };
        }

        public T Data { get; set; }
    }            
}
