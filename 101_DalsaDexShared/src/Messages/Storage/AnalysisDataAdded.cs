/*
 * Generic response carrying analysis data of type T. It inherits the experiment, storage actor id,
 * modification date, status and error from ExperimentUpdated.
 */
using DalsaDex.Common.Messages.Errors;
using System;

namespace DalsaDex.Shared.Messages.Storage
{
    [Serializable]
    public class AnalysisDataAdded<T> : ExperimentUpdated
    {
        public AnalysisDataAdded()
        {            
        }

        public AnalysisDataAdded(ResultStatusEnum status, ErrorInfo error) : base(status, error)
        {
        }
        
        public T Data { get; set; }
    }
}
