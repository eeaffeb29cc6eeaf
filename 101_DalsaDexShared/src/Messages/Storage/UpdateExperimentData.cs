/*
 * Generic request carrying experiment data of type T. The constructor builds the UpdateExperiment
 * model from the experiment id alone, leaving StorageActorId null. The parameterless constructor
 * leaves Model unset.
 */
using DalsaDex.Common.Messages;
using DalsaDex.Common.Messages.Context;
using System;

namespace DalsaDex.Shared.Messages.Storage
{
    [Serializable]
    public class UpdateExperimentData<T> : RequestMessage<UpdateExperiment>
    {			
        public UpdateExperimentData()
        {            
        }

        public UpdateExperimentData(string experimentId, IExecutionContext context) : base(context)
        {
            Model = new UpdateExperiment() { ExperimentId = experimentId };
        }

        public T Data { get; set; }        
    }
}
