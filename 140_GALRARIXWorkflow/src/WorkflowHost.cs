using System;
using System.Activities;
using System.Activities.DurableInstancing;
using System.Activities.Hosting;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Runtime.DurableInstancing;
using GALRARIX.Workflow.Annotations;
using GALRARIX.Workflow.Args;

namespace GALRARIX.Workflow
{
    /// <summary>
    /// Workflow host
    /// </summary>
    public class WorkflowHost : IWorkflowHost
    {
        #region public properties

        /// <summary>
        /// Event window for pre-start handling
        /// </summary>
        public event EventHandler StartingPreview;

        /// <summary>
        /// Starting event, can be usefull for cleanups, etc.
        /// </summary>
        public event EventHandler<StartingEventArgs> Starting;

        /// <summary>
        /// After starting event
        /// </summary>
        public event EventHandler<StartedEventArgs> Started;

        /// <summary>
        /// Workflow idle before waiting for client input
        /// </summary>
        public event EventHandler<WorkflowApplicationIdleEventArgs> Idle;

        /// <summary>
        /// Stop event
        /// </summary>
        public event EventHandler<StopedEventArgs> Stopped;

        /// <summary>
        /// Pausing
        /// </summary>
        public event EventHandler<PausingEventArgs> Pausing;

        /// <summary>
        /// Workflow paused eevent
        /// </summary>
        public event EventHandler<PausedEventArgs> Paused;

        /// <summary>
        /// Exception occured
        /// </summary>
        public event EventHandler<WorkflowApplicationUnhandledExceptionEventArgs> ExceptionOccured;

        /// <summary>
        /// Running state changed
        /// </summary>
        public event EventHandler<TrackEventArgs> RunningStateChanged;

        /// <summary>
        /// Changed Workflow XML (WorkflowXml) property.
        /// </summary>
        public event EventHandler Changed;
        #endregion

        #region declarations 

        private WorkflowApplication _workflowApp;

        private readonly TrackingParticipantFactory _trackingParticipantFactory;

        private string _workflowXml;

        private readonly XamlWorkflowSerialization _serialization;

        private IWorkflowPersistence _persistence;

        private ReadOnlyCollection<BookmarkInfo> _cachedIdleBookmarks;

        private readonly Dictionary<Type, object> _extensions;

        private XmlWorkflowInstanceStore _xmlWorkflowInstanceStore;

        private readonly List<IBookmarkObserver> _bookmarkObservers;

        private readonly List<IBookmarkObserver> _activeBookmarkObservers;

        #endregion

        /// <summary>
        /// Setting WorkflowXml also clears any stored instance data, so a new definition starts
        /// fresh.
        /// </summary>
        public WorkflowHost(string workflowXaml)
            : this()
        {
            WorkflowXml = workflowXaml;
        }

        public WorkflowHost(Activity mainActivity)
            : this()
        {
            WorkflowXml = _serialization.ConvertBack(mainActivity);
        }

        /// <summary>
        /// With no persistence given, state lives only in memory for this host.
        /// </summary>
        public WorkflowHost(IWorkflowPersistence persistence = null)
        {
            _bookmarkObservers = new List<IBookmarkObserver>();
            _activeBookmarkObservers = new List<IBookmarkObserver>();
            _extensions = new Dictionary<Type, object>();
            _serialization = new XamlWorkflowSerialization();
            _trackingParticipantFactory = new TrackingParticipantFactory(OnWorkflowStateChanged);
            // Must come last: SetPersistence reads WorkflowXml and the state flags set up above.
            SetPersistence(persistence ?? new InMemoryPersistence());
        }

        /// <summary>
        /// Pause workflow
        /// </summary>
        public void Pause()
        {
            if (!IsRunning)
                throw new InvalidOperationException("Can only pause a running workflow");


            // Observers are cancelled before unloading so none resumes a bookmark on an instance
            // that is being unloaded.
            OnPausing(new PausingEventArgs(InstanceId));
            StopAllActiveBookmarkObservers();
            // Must be set before BeginUnload, since OnWorkflowIdlePersist reads it to choose
            // Unload over Persist.
            IsPausing = true;

            _workflowApp.BeginUnload(TimeSpan.MaxValue, OnWorkflowPaused, null);
        }

        /// <summary>
        /// Start workflow
        /// </summary>
        /// <param name="arguments">optional arguments</param>
        public void Start(Dictionary<string, object> arguments = null)
        {
            // A start while already running is ignored; a paused workflow is started again.
            if (IsRunning && !IsPaused) return;
            IsRunning = true;
            IsPaused = false;

            OnStartingPreview();
            var prepareTuple = LoadAndReadyToRunWorkflowApp(arguments);
            _workflowApp = prepareTuple.Item1;
            // Id is read before Run so the Starting event carries it.
            InstanceId = _workflowApp.Id;
            OnWorkflowStarting(prepareTuple.Item2, InstanceId);
            _workflowApp.Run();
            OnWorkflowStarted(InstanceId, false);
        }

        /// <summary>
        /// Resume workflow from persistence store or if not available re-run workflow
        /// </summary>
        public void Resume()
        {
            OnStartingPreview();

            //prepare
            var prepareTuple = LoadAndReadyToRunWorkflowApp(null);
            _workflowApp = prepareTuple.Item1;
            // The previous InstanceId is reported here; the reloaded app's Id is stored only after
            // Run.
            OnWorkflowStarting(prepareTuple.Item2, InstanceId);

            //Start
            _workflowApp.Run();
            InstanceId = _workflowApp.Id;
            IsRunning = true;
            IsPaused = false;
            OnWorkflowStarted(InstanceId, true);
        }

        /// <summary>
        /// Stop workflow
        /// </summary>
        public void Stop()
        {
            // Nothing to cancel when neither running nor paused.
            if (!IsRunning && !IsPaused) { return; }

            //if not in memory (maybe workflow is paused) then load from persistence store
            if (IsPaused)
            {
                //prepare running workflow app and others
                var prepareTuple = LoadAndReadyToRunWorkflowApp(null);
                // A paused instance is not in memory, so it is reloaded from persistence before it
                // can be cancelled.
                _workflowApp = prepareTuple.Item1;
                InstanceId = _workflowApp.Id;
                IsPaused = false;
            }

            StopAllActiveBookmarkObservers();
            // Cancellation completes asynchronously; the Completed callback later raises Stopped.
            _workflowApp?.BeginCancel(TimeSpan.MaxValue, ar => { }, null);
        }
       
        /// <summary>
        /// Activity ID of last idle activity
        /// </summary>
        /// <remarks>
        /// Might return null if workflow did not pause in order to automatically resume after application start up.
        /// </remarks>
        public string CurrentActivityId { get; private set; }

        /// <summary>
        /// Workflow XML
        /// </summary>
        public string WorkflowXml
        {
            get { return _workflowXml; }
            set
            {
                // An unchanged value skips the reset, so assigning the same XAML keeps saved
                // instance data.
                if (_workflowXml == value)
                {
                    return;
                }
                _workflowXml = value;
                _persistence.SetWorkflowDefinition(value);
                // Old instance data would not match the new definition, so it is discarded.
                _persistence.SetInstanceData(null, Guid.Empty);
                OnWorkflowChanged();
            }
        }

        /// <summary>
        /// Set persistence
        /// </summary>
        /// <param name="value">value</param>
        public void SetPersistence([NotNull] IWorkflowPersistence value)
        {
            if (value == null)
            {
                throw new ArgumentNullException("value");
            }

            // Swapping storage mid-run would split instance state between two stores.
            if (IsRunning || IsPaused)
            {
                throw new InvalidOperationException("Cannot change persistence while running or paused.");
            }

            _persistence = value;

            // A stored definition wins over the one set in the host.
            if (_persistence.HasPersistedWorkflow)
            {
                _workflowXml = _persistence.GetWorkflowDefinition();
            }
            else
            {
                _persistence.SetWorkflowDefinition(WorkflowXml);
            }

            bool hasInstanceData = _persistence.HasInstance;

            if (hasInstanceData)
            {
                // Existing instance data means a workflow was left unloaded, so the host starts
                // out paused and reloads it on Resume or Stop.
                IsPaused = true;
                var store = new XmlWorkflowInstanceStore(_persistence);
                CurrentActivityId = store.GetLastActivityId();
            }
            else
            {
                // Normalises an empty instance to null data and an empty Guid.
                _persistence.SetInstanceData(null, Guid.Empty);
            }
        }

        /// <summary>
        /// Register running service
        /// </summary>
        /// <typeparam name="T">T</typeparam>
        /// <param name="obj">obj</param>
        public void SetRunningService<T>([NotNull] T obj)
            where T : class
        {
            if (obj == null)
            {
                throw new ArgumentNullException("obj");
            }

            Type t = typeof (T);

            // One service per type; registering the same type again replaces it, and takes effect
            // on the next load.
            if (!_extensions.ContainsKey(t))
            {
                _extensions.Add(t, obj);
            }
            else
            {
                _extensions[t] = obj;
            }
        }

        /// <summary>
        /// Determine if bookmark name is found in last observation
        /// </summary>
        /// <param name="bookmarkName">bookmark name</param>
        /// <returns>true/false</returns>
        public bool HasBookmark(string bookmarkName)
        {
            // Reflects only bookmarks from the latest idle; null after a pause is reported.
            return _cachedIdleBookmarks != null &&
                   _cachedIdleBookmarks.Any(info => info.BookmarkName == bookmarkName);
        }

        /// <summary>
        /// Observe bookmark by lazy observer 
        /// </summary>
        /// <param name="bookmarkObserver">bookmark lazy observer</param>
        public void AddBookmarkObserver(IBookmarkObserver bookmarkObserver)
        {
            if (bookmarkObserver == null)
            {
                throw new ArgumentNullException("bookmarkObserver");
            }

            // Names must be unique, because idle matching takes the first observer with a
            // bookmark's name.
            if (_bookmarkObservers.Any(observer => observer.Name == bookmarkObserver.Name))
            {
                throw new ArgumentException(string.Format("Bookmark observer with book mark name {0} has already been added.", bookmarkObserver.Name));
            }

            _bookmarkObservers.Add(bookmarkObserver);
        }

        /// <summary>
        /// Is running
        /// </summary>
        public bool IsRunning { get; private set; }

        /// <summary>
        /// Is currently pausing (unload in progress)
        /// </summary>
        public bool IsPausing { get; private set; }

        /// <summary>
        /// Is paused
        /// </summary>
        public bool IsPaused { get; private set; }

        /// <summary>
        /// Instance ID
        /// </summary>
        public Guid InstanceId { get; private set; }

        /// <summary>
        /// Reconstructs workflow from persistence store or from last passed Xaml or Activity.
        /// </summary>
        /// <returns>Last reconstructed workflow</returns>
        /// <remarks>If no XAML is specified nor can be reconstructed from persistence store, an exception is thrown.</remarks>
        public Activity GetAllActivities()
        {
            // Null and empty definitions are both rejected.
            if (string.IsNullOrEmpty(WorkflowXml))
            {
                throw new InvalidOperationException(string.Format("Cannot start a workflow with out defined workflow.  Make sure workflow is defined and available in {0} property.", "WorkflowXml"));
            }

            var root = _serialization.Convert(WorkflowXml);
            return root;
        }

        /// <summary>
        /// Prepare and get activity and 
        /// </summary>
        /// <param name="arguments">arguments</param>
        /// <returns>workflow application and root activity</returns>
        private Tuple<WorkflowApplication, Activity> LoadAndReadyToRunWorkflowApp(IDictionary<string, object> arguments)
        {
            var activity = GetAllActivities();

            //if there is no instance store or arguments, we can just normally initialize WF app
            var workflowApplication = _persistence.HasInstance || arguments == null
                ? new WorkflowApplication(activity)
                : new WorkflowApplication(activity, arguments);

            //callbacks for WF application
            workflowApplication.OnUnhandledException = WorkflowUnhandledException;
            workflowApplication.Completed = OnWorkflowCompleted;
            workflowApplication.Aborted = OnWorkflowAborted;
            workflowApplication.Idle = OnWorkflowIdle;
            workflowApplication.Unloaded = Unloaded;
            workflowApplication.PersistableIdle = OnWorkflowIdlePersist;
            workflowApplication.Extensions.Add(_trackingParticipantFactory.Build());
            workflowApplication.HostEnvironment = new HostedWorkflowEnvironment(activity);

            //add user defined extensions if available
            foreach (var objType in _extensions)
            {
                workflowApplication.Extensions.Add(objType.Value);
            }

            // The host itself is added so activities can fetch it as an extension.
            workflowApplication.Extensions.Add(this);

            if (_persistence.HasInstance)
            {
                _xmlWorkflowInstanceStore = new XmlWorkflowInstanceStore(_persistence);

                // An instance owner must be created and set as default before Load, or the store
                // cannot lock the instance.
                var view = _xmlWorkflowInstanceStore.Execute(
                    _xmlWorkflowInstanceStore.CreateInstanceHandle(_xmlWorkflowInstanceStore.OwnerInstanceId),
                    new CreateWorkflowOwnerCommand(), TimeSpan.MaxValue);

                _xmlWorkflowInstanceStore.DefaultInstanceOwner = view.InstanceOwner;
                //sat store and load data
                workflowApplication.InstanceStore = _xmlWorkflowInstanceStore;
                workflowApplication.Load(_persistence.InstanceId);
            }
            else
            {
                // A new instance is bound to the app's Id so its saved data can be loaded later.
                _xmlWorkflowInstanceStore = new XmlWorkflowInstanceStore(_persistence, workflowApplication.Id);
                workflowApplication.InstanceStore = _xmlWorkflowInstanceStore;
            }

            return new Tuple<WorkflowApplication, Activity>(workflowApplication, activity);
        }

        private void OnWorkflowPaused(IAsyncResult ar)
        {
            // Raised when unload finishes, so Paused fires only after the state is saved.
            IsPaused = true;
            OnPaused();
        }

        /// <summary>
        /// Worfklow aborted
        /// </summary>
        /// <param name="e">event args</param>
        protected virtual void OnWorkflowAborted(WorkflowApplicationAbortedEventArgs e)
        {
            IsRunning = false;
            Stopped?.Invoke(this, new StopedEventArgs(e.InstanceId, true, null, e.Reason));
        }

        private void OnWorkflowCompleted(WorkflowApplicationCompletedEventArgs e)
        {
            // A finished instance has no resumable id.
            InstanceId = Guid.Empty;
            IsRunning = false;
            // Cancellation, including that from Stop, is reported through Stopped with the
            // canceled flag set.
            Stopped?.Invoke(this, new StopedEventArgs(e.InstanceId, e.CompletionState == ActivityInstanceState.Canceled, e.Outputs, e.TerminationException));
        }

        /// <summary>
        /// Unhandled exception while running workflow
        /// </summary>
        /// <param name="e">arguments of exception</param>
        protected virtual UnhandledExceptionAction WorkflowUnhandledException(
            WorkflowApplicationUnhandledExceptionEventArgs e)
        {
            ExceptionOccured?.Invoke(this, e);
            // An unhandled error always terminates the instance after listeners are told.
            return UnhandledExceptionAction.Terminate;
        }

        /// <summary>
        /// Workflow is starting on fresh data or in will append to existing one
        /// </summary>
        protected virtual void OnWorkflowStarting(Activity rootActivity, Guid instanceId)
        {
            Starting?.Invoke(this, new StartingEventArgs(rootActivity, instanceId));
        }

        protected virtual void OnWorkflowStarted(Guid instanceId, bool isResuming)
        {
            Started?.Invoke(this, new StartedEventArgs(instanceId, isResuming));
        }

        /// <summary>
        /// Workflow is idle 
        /// </summary>
        /// <remarks>Triggered when bookmark is called</remarks>
        /// <param name="obj">event args</param>
        protected virtual void OnWorkflowIdle(WorkflowApplicationIdleEventArgs obj)
        {
            // Kept for HasBookmark and the Paused event.
            _cachedIdleBookmarks = obj.Bookmarks;

            // Each bookmark is matched to at most one observer by name; bookmarks with no observer
            // are skipped.
            var observerFound = obj.Bookmarks.Select(bookmarkInfo =>
                   _bookmarkObservers.FirstOrDefault(
                       observer => observer.Name == bookmarkInfo.BookmarkName))
                   .Where(bookmarkObserver => bookmarkObserver != null);

            foreach (var observer in observerFound)
            {
                _activeBookmarkObservers.Add(observer);
                observer.Resume += BookmarkObserverOnResume;
                observer.Activate();
            }

            //wait for instance to be saved so we call idle callbeck only after this happens
            _xmlWorkflowInstanceStore.InstanceSavedCallback = () =>
            {
                Idle?.Invoke(this, obj);
                _xmlWorkflowInstanceStore.InstanceSavedCallback = null;
            };
        }

        private void BookmarkObserverOnResume(object sender, BookmarkResumingEventArgs bookmarkResumingEventArgs)
        {
            var observer = sender as IBookmarkObserver;
            if (observer == null)
            {
                throw new ArgumentException(string.Format("Sender is null or not of expected type {0}", "IBookmarkObserver"));
            }

            // Detached first so one observer can resume the workflow at most once.
            observer.Resume -= BookmarkObserverOnResume;
            _activeBookmarkObservers.Remove(observer);

            //If something went wrong, then abort workflow
            if (bookmarkResumingEventArgs.ObservationException != null)
            {
                // An observation failure aborts the instance instead of resuming it.
                _workflowApp.Abort(string.Format("Error occured while waiting of external event.\r\n{0}", bookmarkResumingEventArgs.ObservationException));
                return;
            }

            OnStartingPreview();
            // The instance is reloaded from storage only if it was unloaded while waiting;
            // otherwise the instance still in memory is resumed.
            if (_workflowApp == null)
            {
                var prepareTuple = LoadAndReadyToRunWorkflowApp(null);
                _workflowApp = prepareTuple.Item1;
                OnWorkflowStarting(prepareTuple.Item2, InstanceId);
            }
            else
            {
                OnWorkflowStarting(GetAllActivities(), InstanceId);
            }
            _workflowApp.ResumeBookmark(bookmarkResumingEventArgs.BookmarkName, bookmarkResumingEventArgs.ResumeObject);
            InstanceId = _workflowApp.Id;

            IsRunning = true;
            IsPaused = false;

            OnWorkflowStarted(InstanceId, true);
        }

        /// <summary>
        /// Cancelled observers are detached so a late Resume from them is ignored.
        /// </summary>
        private void StopAllActiveBookmarkObservers()
        {
            //clean up unfinished observers
            foreach (var observer in _activeBookmarkObservers)
            {
                observer.Resume -= BookmarkObserverOnResume;
                observer.Cancel();
            }
            _activeBookmarkObservers.Clear();
        }

        private void Unloaded(WorkflowApplicationEventArgs workflowApplicationEventArgs)
        {
            if (IsPaused)
            {
                // The definition is stored again beside the saved instance so a later host can
                // rebuild it.
                _persistence.SetWorkflowDefinition(this.WorkflowXml);
            }

            _workflowApp = null;
            IsPausing = false;
        }

        protected virtual void OnPaused()
        {
            Paused?.Invoke(this, new PausedEventArgs(_cachedIdleBookmarks, InstanceId));
            _cachedIdleBookmarks = null;
        }

        protected virtual PersistableIdleAction OnWorkflowIdlePersist(WorkflowApplicationIdleEventArgs arg)
        {
            // Only a requested pause unloads; other persistable idles save and keep the instance
            // in memory.
            return IsPausing ? PersistableIdleAction.Unload : PersistableIdleAction.Persist;
        }

        protected virtual void OnWorkflowChanged()
        {
            Changed?.Invoke(this, EventArgs.Empty);
        }

        protected virtual void OnWorkflowStateChanged(System.Activities.Tracking.TrackingRecord record, TimeSpan timeout)
        {
            //save if there is activity 
            var activityState = record as System.Activities.Tracking.ActivityStateRecord;
            if (activityState != null)
            {
                string id = activityState.Activity.Id;
                CurrentActivityId = id;
                // Every activity-state record moves the stored current activity, so the last id
                // saved is the most recent activity.
                _xmlWorkflowInstanceStore.SetCurrentActivityId(id);
            }

            //get who is last in idle state
            string currentActivityId = _xmlWorkflowInstanceStore.GetLastActivityId();

            RunningStateChanged?.Invoke(this, new TrackEventArgs(record, timeout, currentActivityId));
        }

        protected virtual void OnStartingPreview()
        {
            StartingPreview?.Invoke(this, EventArgs.Empty);
        }

        protected virtual void OnPausing(PausingEventArgs e)
        {
            Pausing?.Invoke(this, e);
        }
    }
}
