using System;
using BelleRo.Utilities.BaseTypes;

namespace BelleRo.Globals
{
    /// <summary>
    /// Requested states differ from the states they lead to, e.g. PauseRequested is 4 but Paused is
    /// 3.
    /// </summary>
    [Scriptable]
    public enum ProgressOperationState
    {
        Completed = 0,
        RunRequested = 1,
        Running = 2,
        Paused = 3,
        PauseRequested = 4,
        CancelRequested = 5,
        Canceled = 6,
    }

    /// <summary>
    /// Flags combine, e.g. EnablePause | EnableCancel is 3; None is zero.
    /// </summary>
    [Flags]
    [Scriptable]
    public enum ProgressStatusOptions
    {
        None = 0,
        EnablePause = 1,
        EnableCancel = 2,
        // Percentage shows the step as a percentage of the maximum; ShowElapsedTime adds the time
        // since the start; StageNotAutoCompleted keeps a stage running when its step reaches the
        // maximum, until ProgressComplete.
        Percentage = 4,
        ShowElapsedTime = 8,
        StageNotAutoCompleted = 16,
    }
}
