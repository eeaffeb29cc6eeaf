using System;
using GALRARIX.Workflow.Args;

namespace GALRARIX.Workflow
{
  /// <summary>
  /// Watches for the external event a named bookmark waits on, and raises Resume once it occurred.
  /// </summary>
  public interface IBookmarkObserver
  {
    /// <summary>
    /// The name of the bookmark observed.
    /// </summary>
    string Name { get; }

    event EventHandler<BookmarkResumingEventArgs> Resume;

    void Activate();

    void Cancel();
  }
}
