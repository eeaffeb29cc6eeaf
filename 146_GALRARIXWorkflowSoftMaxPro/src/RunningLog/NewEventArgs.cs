/*
 * Carries one new log event to subscribers; a null event is rejected at construction with
 * ArgumentNullException.
 */
using System;

namespace GALRARIX.Workflow.SoftMaxPro.RunningLog
{
    class NewEventArgs : EventArgs
    {
        public NewEventArgs(LogEvent newEvent)
        {
            if (newEvent == null)
            {
                throw new ArgumentNullException(nameof(newEvent));
            }
            NewEvent = newEvent;
        }
        public LogEvent NewEvent { get; }
    }
}
