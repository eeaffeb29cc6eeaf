/*
 * Follows a running workflow host and moves the debugger view's highlighted location to the
 * activity currently executing. On start, or when the host is already paused at construction, it
 * asks the source mapping for activity-to-location pairs for the current root and builds an
 * id-to-activity index. It then pushes the locations to the debugger view. Running-state events
 * carry an activity id, which is checked against the index and resolved to a location that becomes
 * CurrentLocation. IsEditable, together with the host's running state, decides the debugger view's
 * IsDebugging flag.
 */
using System;
using System.Activities;
using System.Activities.Debugger;
using System.Activities.Tracking;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using System.Threading;
using GALRARIX.Workflow.Annotations;
using GALRARIX.Workflow.Args;
using GALRARIX.Workflow.Presentation.ViewModels;

namespace GALRARIX.Workflow.Presentation.Utilities
{
    public class WorkflowTrackingService : ViewModelBase
    {
        private readonly IDebuggerViewService _debuggerService;
        /// <summary>
        /// Falls back to DefaultSourceMapping when the constructor gets no mapping.
        /// </summary>
        private IDebugSourceMapping DebugSourceMapping { get; }

        private SourceLocation _currentLocation;
        /// <summary>
        /// This and the location map are rebuilt together and stay null until the host starts, or
        /// until construction while it is paused, so tracking events arriving earlier are ignored.
        /// </summary>
        private Dictionary<string, Activity> _activityIdToWorkflowActivityMap;
        private Dictionary<object, SourceLocation> _elementToSourceLocationMap;
        private bool _isEditable;
        private IWorkflowHost _workflowHost; 

        public WorkflowTrackingService(
          [NotNull] IDebuggerViewService debugView,
          [NotNull] IWorkflowHost workflowHost, IDebugSourceMapping sourceMapping = null)
        {
            if (debugView == null)
            {
                throw new ArgumentNullException(nameof(debugView));
            }
            if (workflowHost == null)
            {
                throw new ArgumentNullException(nameof(workflowHost));
            }
            _workflowHost = workflowHost;
            _debuggerService = debugView;
            workflowHost.Starting += OnStarting;
            workflowHost.Stopped += WorkflowOnStopped;
            workflowHost.RunningStateChanged += WorkflowRunningStateChanged;

            DebugSourceMapping = sourceMapping ?? new DefaultSourceMapping();

            // When attaching to an already paused host, the maps are built now and the highlight
            // is restored from the host's current activity id.
            if (workflowHost.IsPaused)
            {
                InitializeVisualTrackingParticipant();
                var id = workflowHost.CurrentActivityId;
                CurrentLocation = GetCurrentActivityLocationFromId(id);
            }
            IsEditable = true;
            // Unlike the IsEditable setter, this assignment does not check IsRunning, so a new
            // service always starts with IsDebugging off.
            _debuggerService.IsDebugging = !IsEditable;
        }

        public SourceLocation CurrentLocation
        {
            get { return _currentLocation; }
            private set
            {
                // The static Equals also treats two nulls as equal, so repeated clears raise one
                // notification at most.
                if (Equals(_currentLocation, value))
                {
                    return;
                }
                _currentLocation = value;
                // The debugger view is updated before PropertyChanged fires, so handlers see the
                // view already moved.
                _debuggerService.CurrentLocation = value;
                OnPropertyChanged(nameof(CurrentLocation));
            }
        }

        /// <summary>
        /// Milliseconds; zero or negative means no pause.
        /// </summary>
        public int PauseBetweenDebugSteps { get; set; }

        public bool IsEditable
        {
            get { return _isEditable; }
            set
            {
                _isEditable = value;
                // While running, IsDebugging is left alone; WorkflowOnStopped reapplies the value
                // from IsEditable afterwards.
                if (!_workflowHost.IsRunning)
                {
                    _debuggerService.IsDebugging = !value;
                }
            }
        }

        private void OnStarting(object sender, StartingEventArgs workflowStartEventArgs)
        {
            // Rebuilds the maps on every start, so edits made since the last run are picked up.
            _debuggerService.IsDebugging = true;
            InitializeVisualTrackingParticipant();
            CurrentLocation = null;
        }

        private void WorkflowOnStopped(object sender, StopedEventArgs stopedEventArgs)
        {
            // Clears the highlight directly on the view; CurrentLocation keeps its last value
            // until the next start.
            _debuggerService.CurrentLocation = null;
            _debuggerService.IsDebugging = !IsEditable;
        }

        private void InitializeVisualTrackingParticipant()
        {
            var rootActivity = _debuggerService.GetRootInstance();
            _elementToSourceLocationMap = DebugSourceMapping.GetSourceLocationMapping(rootActivity);
            _activityIdToWorkflowActivityMap = BuildActivityIdToElementMap(_elementToSourceLocationMap);
            _debuggerService.UpdateSourceLocations(_elementToSourceLocationMap);
        }

        private Dictionary<string, Activity> BuildActivityIdToElementMap(
            Dictionary<object, SourceLocation> elementToSourceLocationMap)
        {
            // Non-Activity keys become null and are dropped by the null-conditional Id check.
            var uniqueInstances =
                elementToSourceLocationMap.Keys.Select(instance => instance as Activity);

            var workflowElementIdCollection =
                uniqueInstances.Where(workflowElement => workflowElement?.Id != null);

            // ToDictionary throws ArgumentException if two activities report the same Id.
            var activityIdToCompiledElementCollection =
                workflowElementIdCollection.ToDictionary(workflowElement => workflowElement.Id);

            return activityIdToCompiledElementCollection;
        }

        private void WorkflowRunningStateChanged(object sender, TrackEventArgs trackEventArgs)
        {
            // Records that are not activity state records rely on the id carried in the event
            // arguments; an empty id is ignored.
            var record = trackEventArgs.Record as ActivityStateRecord;
            if (record == null)
            {
                if (!string.IsNullOrEmpty(trackEventArgs.ActivityId))
                {
                    SetCurrentLocation(trackEventArgs , trackEventArgs.ActivityId );
                }
                return;
            }

            var activityInfo = record.Activity;
            // Expression activities are skipped, so the highlight stays on the last non-expression
            // activity and no pause happens.
            if (activityInfo.TypeName.Contains("System.Activities.Expressions"))
            {
                return;
            }

            var activityId = activityInfo.Id;

            SetCurrentLocation(trackEventArgs, activityId);

            if (PauseBetweenDebugSteps > 0)
            {
                // Blocks the thread that raised the event, which delays the workflow after each
                // highlighted step.
                Thread.Sleep(PauseBetweenDebugSteps);
            }
        }

        private void SetCurrentLocation(TrackEventArgs trackEventArgs, string activityId)
        {
            if (_activityIdToWorkflowActivityMap == null)
            {
                return;
            }

            // Unknown ids are only traced, and the previous location stays highlighted.
            if (!_activityIdToWorkflowActivityMap.ContainsKey(activityId))
            {
                Trace.WriteLine($"Workflow tracking failed! Tracking event could not be mapped to activity {{{trackEventArgs.Record}}}");
                return;
            }

            var hitLocation = GetCurrentActivityLocationFromId( activityId );
            CurrentLocation = hitLocation;
        }

        private SourceLocation GetCurrentActivityLocationFromId( string currentActivityId )
        {
            // A linear scan over the map; no match yields a default pair whose Value is null, and
            // a key that is not an Activity makes the cast throw.
            var hitLocation =
                _elementToSourceLocationMap
                    .FirstOrDefault(pair => ((Activity)pair.Key).Id == currentActivityId)
                    .Value;

            return hitLocation;
        }
    }
}
