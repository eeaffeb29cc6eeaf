using System;
using System.Activities.Hosting;
using System.Collections.ObjectModel;

namespace GALRARIX.Workflow.Args
{
    /// <summary>
    /// Raised when the instance has been unloaded; Bookmarks are those of the last idle.
    /// </summary>
    public class PausedEventArgs : EventArgs
    {
        public PausedEventArgs(ReadOnlyCollection<BookmarkInfo> bookmarks, Guid instanceId)
        {
            Bookmarks = bookmarks;
            InstanceId = instanceId;
        }

        public ReadOnlyCollection<BookmarkInfo> Bookmarks { get; private set; }

        public Guid InstanceId { get; private set; }
    }
}
