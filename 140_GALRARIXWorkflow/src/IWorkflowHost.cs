/*
 * Declares the contract for hosting a System.Activities workflow: callers control a run with
 * Start, Pause, Resume and Stop, and follow its lifecycle through events, two of which carry the
 * WorkflowApplication idle and unhandled-exception arguments.
 */
using System;
using System.Activities;
using System.Collections.Generic;

namespace GALRARIX.Workflow
{
  public interface IWorkflowHost
  {
    event EventHandler Changed;

    event EventHandler StartingPreview;

    /// <summary>
    /// The argument dictionary is optional and defaults to null when a caller passes none.
    /// </summary>
    void Start(Dictionary<string, object> arguments = null);

    void Resume();

    void Stop();

    void Pause();

    event EventHandler<Args.StartingEventArgs> Starting;

    event EventHandler<Args.StartedEventArgs> Started;

    event EventHandler<WorkflowApplicationIdleEventArgs> Idle;

    event EventHandler<WorkflowApplicationUnhandledExceptionEventArgs> ExceptionOccured;

    event EventHandler<Args.StopedEventArgs> Stopped;

    event EventHandler<Args.PausingEventArgs> Pausing;

    event EventHandler<Args.PausedEventArgs> Paused;

    event EventHandler<Args.TrackEventArgs> RunningStateChanged;

    bool IsRunning { get; }

    bool IsPausing { get; }

    bool IsPaused { get; }

    string CurrentActivityId { get; }

    string WorkflowXml { get; set; }

    void SetPersistence(IWorkflowPersistence value);

    /// <summary>
    /// The class constraint limits registered services to reference types.
    /// </summary>
    void SetRunningService<T>([Annotations.NotNull] T obj) where T : class;

    bool HasBookmark(string bookmarkName);

    void AddBookmarkObserver([Annotations.NotNull]IBookmarkObserver bookmarkObserver);
  }
}
