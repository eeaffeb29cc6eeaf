/*
 * Generic response for removed experiment data. No member uses T, and the only payload of its own
 * is the Guid of the removed item.
 */
using DalsaDex.Common.Akka.Interfaces;
using DalsaDex.Common.Messages.Errors;
using System;

namespace DalsaDex.Shared.Messages.Storage
{
    [Serializable]
    public class ExperimentDataRemoved<T> : ExperimentUpdated
    {
        public ExperimentDataRemoved()
        {            
        }

        public ExperimentDataRemoved(ResultStatusEnum status, ErrorInfo error) : base(status, error)
        {
        }
        
        public Guid Id { get; set; }
    }
}
