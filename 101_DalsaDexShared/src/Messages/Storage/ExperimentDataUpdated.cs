/*
 * Generic response carrying experiment data of type T, on top of the experiment, status and error
 * fields of ExperimentUpdated.
 */
using DalsaDex.Common.Messages.Errors;
using System;

namespace DalsaDex.Shared.Messages.Storage
{
    [Serializable]
    public class ExperimentDataUpdated<T> : ExperimentUpdated
    {
        public ExperimentDataUpdated()
        {            
        }

        public ExperimentDataUpdated(ResultStatusEnum status, ErrorInfo error) : base(status, error)
        {
        }
        
        public T Data { get; set; }
    }
}
