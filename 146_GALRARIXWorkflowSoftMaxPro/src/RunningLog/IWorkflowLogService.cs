/*
 * Read-side log contract: an event list, NewEvent and Cleared notifications, and two
 * completion-status flags.
 */
namespace GALRARIX.Workflow.SoftMaxPro.RunningLog
{
    using System;
    using System.Collections.Generic;

    internal interface IWorkflowLogService
    {
        event EventHandler<NewEventArgs> NewEvent;
        event EventHandler Cleared;

        IEnumerable<LogEvent> GetEvents();

        bool IsCompletedSuccessfully { get; }

        bool IsCanceled { get; }
    }
}
