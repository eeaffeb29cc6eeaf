using System;
using System.Collections.Generic;

namespace GALRARIX.Workflow.Args
{
    /// <summary>
    /// Raised when a workflow has completed, been cancelled or aborted.
    /// </summary>
    public class StopedEventArgs : EventArgs
    {
        public StopedEventArgs(Guid instanceId, bool isCanceled, IDictionary<string, object> outputs, Exception terminationException)
        {
            InstanceId = instanceId;
            IsCanceled = isCanceled;
            Outputs = outputs;
            TerminationException = terminationException;
        }

        public Guid InstanceId { get; private set; }

        public bool IsCanceled { get; private set; }

        public IDictionary<string, object> Outputs { get; private set; }

        /// <summary>
        /// Null when the workflow ended without an error.
        /// </summary>
        public Exception TerminationException { get; private set; }
    }
}
