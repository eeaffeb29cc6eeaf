using System;
using System.Activities;

namespace GALRARIX.Workflow.Args
{
    /// <summary>
    /// Raised before a workflow runs, with the root activity it was built from.
    /// </summary>
    public class StartingEventArgs : EventArgs
    {
        public StartingEventArgs(Activity rootActivity, Guid instanceId)
        {
            RootActivity = rootActivity;
            InstanceId = instanceId;
        }

        public Activity RootActivity { get; private set; }

        public Guid InstanceId { get; private set; }
    }
}
