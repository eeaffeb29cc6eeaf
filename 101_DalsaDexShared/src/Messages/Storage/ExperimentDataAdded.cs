/*
 * Generic response carrying experiment data of type T. Status and error are passed through to the
 * ExperimentUpdated base.
 */
using DalsaDex.Common.Messages.Errors;
using System;

namespace DalsaDex.Shared.Messages.Storage
{
    [Serializable]
    public class ExperimentDataAdded<T> : ExperimentUpdated
    {
        public ExperimentDataAdded()
        {            
        }

        public ExperimentDataAdded(ResultStatusEnum status, ErrorInfo error) : base(status, error)
        {
        }
        
        public T Data { get; set; }
    }
}
