using System;

namespace GALRARIX.Workflow.Args
{
    /// <summary>
    /// Raised after a workflow has been run; IsResuming tells a resumed instance from a new one.
    /// </summary>
    public class StartedEventArgs : EventArgs
    {
        public StartedEventArgs(Guid instanceId, bool isResuming)
        {
            InstanceId = instanceId;
            IsResuming = isResuming;
        }

        public Guid InstanceId { get; private set; }

        public bool IsResuming { get; private set; }
    }
}
