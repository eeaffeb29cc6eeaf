using System;

namespace GALRARIX.Workflow.Args
{
    /// <summary>
    /// Raised when a pause of the running instance has been requested.
    /// </summary>
    public class PausingEventArgs : EventArgs
    {
        public PausingEventArgs(Guid instanceId)
        {
            InstanceId = instanceId;
        }

        public Guid InstanceId { get; private set; }
    }
}
