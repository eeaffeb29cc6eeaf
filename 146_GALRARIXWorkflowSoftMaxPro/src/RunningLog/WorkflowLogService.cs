/*
 * Collects the workflow's running log by subscribing to the host's start, pause, tracking and stop
 * events and turning them into LogEvent entries. Each entry goes through OnNewEvent, which appends
 * it to the shared list and then raises NewEvent, so subscribers find the new entry already
 * stored. Activity tracking records are worded by the first processor whose type name matches,
 * with generic texts as a fallback. A fresh start empties the list and raises Cleared, while the
 * final outcome flags are kept on the persistence object.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using GALRARIX.Workflow.Args;
using GALRARIX.Workflow.SoftMaxPro.Activities;
using GALRARIX.Workflow.SoftMaxPro.Properties;
using GALRARIX.Workflow.SoftMaxPro.RunningLog.TrackingProcessors;
using SoftMaxPro.DocumentExtensions;

namespace GALRARIX.Workflow.SoftMaxPro.RunningLog
{
    /// <inheritdoc />
    internal class WorkflowLogService : IWorkflowLogService
    {
        /// <summary>
        /// Searched in order on every activity record; the first processor whose ActivityTypeName
        /// matches wins, so later duplicates are never used.
        /// </summary>
        private readonly IEnumerable<IActivityTrackingProcessor> _activityTrackingProcessors;
        /// <summary>
        /// The one list every entry is added to; it is also handed to the persistence and export
        /// objects and returned as is by GetEvents.
        /// </summary>
        private readonly List<LogEvent> _logEvents;
        private readonly ExecutionLogPersistance _executionLogPersistence;
        private readonly ExecutionLogExport _executionLogExport;

        public WorkflowLogService(IWorkflowHost workflowHost,
            IEnumerable<IActivityTrackingProcessor> activityTrackingProcessors)
        {
            if (workflowHost == null)
            {
                throw new ArgumentNullException(nameof(workflowHost));
            }

            if (activityTrackingProcessors == null)
            {
                throw new ArgumentNullException(nameof(activityTrackingProcessors));
            }

            IWorkflowHost host = workflowHost;
            _activityTrackingProcessors = activityTrackingProcessors;
            _logEvents = new List<LogEvent>();
            
            host.Started += WorkflowHostOnStarted;
            host.Paused += WorkflowHostOnPaused;
            host.RunningStateChanged += WorkflowHostOnRunningStateChanged;
            host.Stopped += WorkflowHostOnStopped;

            // The outcome flags below read and write through _executionLogPersistence, so it must
            // exist before IsCanceled or IsCompletedSuccessfully is used.
            _executionLogPersistence = new ExecutionLogPersistance(_logEvents);
            _executionLogExport = new ExecutionLogExport(_logEvents);
        }

        private void WorkflowHostOnPaused(object sender, PausedEventArgs pausedEventArgs)
        {
            OnNewEvent(new NewEventArgs(new LogEvent()
            {
                EventTime = DateTime.Now, Message = Resources.WorkflowLog_WorkflowPaused
            }));
        }

        public IPersistable Persistence => _executionLogPersistence;

        public IExportable Export => _executionLogExport;

        private void WorkflowHostOnStopped(object sender, StopedEventArgs stopedEventArgs)
        {
            // A termination exception takes precedence over cancellation: the error is logged and
            // IsCanceled is cleared.
            if (stopedEventArgs.TerminationException != null)
            {
                IsCanceled = false;
                IsCompletedSuccessfully = false;
                OnNewEvent(new NewEventArgs(new LogEvent()
                {
                    EventTime = DateTime.Now,
                    IsError = true,
                    Message = stopedEventArgs.TerminationException.ToString()
                }));
                return;
            }

            // A cancel without an exception only sets the flags; no log entry is added for it.
            if (stopedEventArgs.IsCanceled)
            {
                IsCanceled = true;
                IsCompletedSuccessfully = false;
                return;
            }

            // With neither an exception nor a cancel, the run counts as completed successfully.
            IsCanceled = false;
            IsCompletedSuccessfully = true;
        }

        private void WorkflowHostOnRunningStateChanged(object sender, TrackEventArgs trackEventArgs)
        {
            LogEvent log = new LogEvent();

            // Converted to local time so these entries line up with the DateTime.Now stamps used
            // for pause, resume and error entries.
            log.EventTime = trackEventArgs.Record.EventTime.ToLocalTime();
            log.RecordNumber = trackEventArgs.Record.RecordNumber;
            // The warning and error flags come straight from the record's trace level; any other
            // level leaves both false.
            log.IsWarning = (trackEventArgs.Record.Level == TraceLevel.Warning);
            log.IsError = (trackEventArgs.Record.Level == TraceLevel.Error);
            

            if (trackEventArgs.Record is System.Activities.Tracking.ActivityStateRecord)
            {
                System.Activities.Tracking.ActivityStateRecord activityTrackRecord =
                    (System.Activities.Tracking.ActivityStateRecord) trackEventArgs.Record;

                IActivityTrackingProcessor activityTrackingProcessor =
                    _activityTrackingProcessors.FirstOrDefault(a => a.ActivityTypeName == activityTrackRecord.Activity.TypeName);
                
                if (activityTrackingProcessor != null)
                {
                    log.Message = activityTrackingProcessor.GetMessage(activityTrackRecord);
                    log.ActivityName = activityTrackingProcessor.GetActivityName(activityTrackRecord);
                }
                else //generic activity message
                {
                    // Without a processor, the state string picks one of three generic texts;
                    // every state other than Executing or Canceled, such as Closed or Faulted,
                    // counts as finished.
                    if (activityTrackRecord.State == "Executing")
                    {
                        log.Message = Resources.WorkflowLog_GenericWorkflowActivity_StartedMessage;
                    }
                    else if (activityTrackRecord.State == "Canceled")
                    {
                        log.Message = Resources.WorkflowLog_GenericWorkflowActivity_CanceledMessage;
                    }
                    else
                    {
                        log.Message = Resources.WorkflowLog_GenericWorkflowActivity_FinishedMessage;
                    }

                    log.ActivityName = activityTrackRecord.Activity.Name;
                }

                OnNewEvent(new NewEventArgs(log));
                
            }
            //if it is our custom user message
            else if (trackEventArgs.Record is SmpCustomTrackingRecord)
            {
                SmpCustomTrackingRecord customTracking = (SmpCustomTrackingRecord) trackEventArgs.Record;

                // A missing activity or message becomes an empty string, so the entry never
                // carries null text.
                log.ActivityName = customTracking.Activity?.Name ?? string.Empty;
                log.Message = customTracking.Message ?? string.Empty;

                OnNewEvent(new NewEventArgs(log));
            }
            else
            {
                log.Message = trackEventArgs.Record.ToString();
            }
            
            
        }

        private void WorkflowHostOnStarted(object sender, StartedEventArgs startedEventArgs)
        {
            // A new run discards the previous entries and tells listeners to clear; only a resume
            // adds a log line.
            if (!startedEventArgs.IsResuming)
            {
                _logEvents.Clear();
                OnCleared();
                return;
            }

            OnNewEvent(new NewEventArgs(new LogEvent()
            {
                EventTime = DateTime.Now,
                Message = Resources.WorkflowLog_WorkflowResumed
            }));
        }

        /// <inheritdoc />
        public event EventHandler<NewEventArgs> NewEvent;

        /// <inheritdoc />
        public event EventHandler Cleared;

        /// <summary>
        /// Returns the internal list itself rather than a copy, so later additions show through it.
        /// </summary>
        public IEnumerable<LogEvent> GetEvents()
        {       
            return _logEvents;
        }

        /// <summary>
        /// Both outcome flags are stored on _executionLogPersistence; this class keeps no copy of
        /// them.
        /// </summary>
        public bool IsCompletedSuccessfully { get => _executionLogPersistence.IsCompletedSuccessfully; private set => _executionLogPersistence.IsCompletedSuccessfully = value; }

        public bool IsCanceled { get => _executionLogPersistence.IsCanceled; private set => _executionLogPersistence.IsCanceled = value; }

        protected virtual void OnNewEvent(NewEventArgs e)
        {
            // Adding before invoking means handlers that call GetEvents already see the new entry.
            _logEvents.Add(e.NewEvent);
            NewEvent?.Invoke(this, e);
        }

        protected virtual void OnCleared()
        {
            Cleared?.Invoke(this, EventArgs.Empty);
        }
    }
}
