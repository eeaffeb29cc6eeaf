/*
 * Coordinates the application's logic layer through a single shared instance. During Initialize it
 * reads startup keys and license features to decide offline mode and whether real or fake
 * components are used. It then loads persistent configuration, builds a keyed set of logic
 * components from fixed singletons plus container exports, and wires the state-access parameters
 * that drive UI tab visibility. Components go through Initialize, ApplyConfiguration and a queued
 * PostInitialize; on Shutdown they get PreShutdown, then UpdateConfiguration and Shutdown in
 * reverse enumeration order. Most state is static, so the static accessors reflect whatever the
 * one Initialize call set. Closing an experiment checks the stoppable operations, asks the user,
 * cancels them and waits on a timer that polls for up to twenty seconds.
 */
using BelleRo.Acquisition;
using BelleRo.ErrorHandling;
using BelleRo.FileEngine;
using BelleRo.Globals;
using BelleRo.ImageAnalysis.Core;
using BelleRo.Licensing;
using BelleRo.Measurement;
using BelleRo.PersistentStorage;
using BelleRo.StatusOutput;
using BelleRo.Utilities;
using BelleRo.Utilities.BaseTypes;
using BelleRo.Utilities.Core;
using BelleRo.Utilities.Parameters;
using System;
using System.Collections.Generic;
using System.ComponentModel.Composition.Hosting;
using System.Diagnostics.CodeAnalysis;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Timers;
using AppContext = BelleRo.Utilities.BaseTypes.AppContext;

namespace BelleRo.NX.Logic
{
    /// <summary>
    /// Instance state such as the component map, configuration folder and startup dictionary lives
    /// on the shared instance from UniqueInstance, while most accessors are static. Initialize must
    /// complete once before Shutdown, as both check _isInitialized.
    /// </summary>
    public class ApplicationLogic
    {
        #region Events

        /// <summary>
        /// This event gives the application a mechanism to notify the host of requests or notification it may have.
        /// An example is the notification that the application is lowering the priority of a host communication. The host 
        /// can respond by lowering the priority of its communication with the application. This minimizes priority 
        /// inversion and subsequent freezes that can occur following application hardware reconfiguration.
        /// </summary>
        public static event EventHandler<HostApplicationRequestEventArgs> HostApplicationRequestEvent;

        [SuppressMessage("Microsoft.Design", "CA1030:UseEventsWhereAppropriate")]
        public static void RaiseHostApplicationRequestEvent(HostApplicationRequestEventArgs e)
        {
            var hostApplicationRequestHandler = HostApplicationRequestEvent; // Prevent race by assigning to temp.
            if (hostApplicationRequestHandler != null)
            {
                // The sender is null because the event is static and has no owning instance.
                hostApplicationRequestHandler(null, e);
            }
        }

        #endregion #Events

        #region Message Output

        /// <summary>
        /// Display error information to the user.
        /// </summary>
        /// <remarks>
        /// Notifications are typically used for information that does not indicate failure, whereas an 
        /// error is used to indicate failure.  In practice, the user interface responds to the two 
        /// circumstances somewhat differently.
        /// </remarks>
        /// <param name="message">The message to be displayed</param>
        public static void DisplayError(Exception exception, string message)
        {
            // If the UI has not called AssignErrorDisplayDelegate yet, the error is dropped here
            // without being logged.
            if (s_errorNotificationHandler != null)
            {
                s_errorNotificationHandler(exception, message);
            }
        }

        /// <summary>
        /// Called by the UI during initialization to give us a vehicle for notifying the 
        /// user of notable events.
        /// </summary>
        /// <param name="errorNotificationHandler">The "AddMessage" method</param>
        public static void AssignErrorDisplayDelegate(ErrorNotificationHandler errorNotificationHandler)
        {
            // Only one handler is kept, so a later call replaces the earlier one; _Initialize also
            // calls this with its own errorNotificationHandler argument.
            s_errorNotificationHandler = errorNotificationHandler;
        }


        #endregion Message Output

        #region Initialization

        /// <summary>
        /// Facility name under which s_notificationHelper posts its numbered notifications.
        /// </summary>
        private const string _FacilityID = "ApplicationLogic";

        // Configuration name of the Zallevel DSD component settings.
        internal const string ZallevelSettings = "ZallevelDsdConfiguration";

        private static ErrorNotificationHandler s_errorNotificationHandler;
        /// <summary>
        /// Maps each component's UniqueId to the component. Disabled components keep their key with
        /// a null value, so every loop over Values filters out nulls. _CreateComponents fills the
        /// map and _ShutdownComponents empties it.
        /// </summary>
        private readonly Dictionary<string, ILogicComponent> _components = new Dictionary<string, ILogicComponent>();

        internal string ConfigurationFolder { get; private set; }
        /// <summary>
        /// Set only at the end of a successful _Initialize and cleared at the end of Shutdown; it
        /// rejects a second initialization and a shutdown without one.
        /// </summary>
        private bool _isInitialized;

        /// <summary>
        /// The instance comes from the generic Singleton helper, so every caller shares one
        /// ApplicationLogic.
        /// </summary>
        public static ApplicationLogic UniqueInstance { get { return Singleton<ApplicationLogic>.UniqueInstance; } }
        /// <summary>
        /// Decided once in _Initialize from offline mode and the DSD license feature; until then it
        /// is false, so the DSD accessor hands out the stub.
        /// </summary>
        private static bool s_useDsd;

        #region Stopping Operations

        /// <summary>
        /// Single-shot timer (AutoReset false) created in Initialize; each Elapsed tick either ends
        /// the cancellation wait or restarts the timer. It is null until Initialize has run.
        /// </summary>
        private static Timer s_timer;
        /// <summary>
        /// Deadline for the cancellation wait, set twenty seconds ahead by
        /// _StartWaitingForCancellations.
        /// </summary>
        private static DateTime s_timerTimeoutTime;

        /// <summary>
        /// Builds a new list on every call in the order acquisition, measurement, scripting.
        /// Acquisition is left out offline because its accessor returns null then, and Scripting is
        /// left out when the call comes from a script.
        /// </summary>
        private static List<IStoppableOperation> _GetStoppableOperations(bool isFromScript)
        {
            var stoppableOperations = new List<IStoppableOperation>();

            if (Acquisition != null) { stoppableOperations.Add(Acquisition); }
            stoppableOperations.Add(Measurement);

            // If this operation is happening from a script, don't shut down the script
            // if we are trying to cancel it. The script is responsible for shutting
            // itself down, if it's so inclined.
            if (!isFromScript)
            {
                stoppableOperations.Add(Scripting);
            }

            return stoppableOperations;
        }

        /// <summary>
        /// Scripting is included because isFromScript is passed as false. Example: no operation
        /// reports running but DatasetMeasurementManager is not idle, so the result is still true.
        /// </summary>
        public static bool AreBackgroundOperationsRunning
        {
            get
            {
                //get cached list of stoppable operations
                List<IStoppableOperation> stoppableOperations = _GetStoppableOperations(false);

                //background analysis is not active, so check the cached list of stoppable operations
                if (stoppableOperations.Any(operation => operation.IsOperationRunning))
                {
                    return true;
                }

                //background analysis is not active and cached list of stoppable operations
                // say there's is nothing active so check the measurements
                return !DatasetMeasurementManager.IsIdle;
            }
        }

        /// <summary>
        /// Startup switches passed to Initialize. For every key except SetConfigurationFileName
        /// only the presence of the key matters, not its value.
        /// </summary>
        private IDictionary<string, object> _startupConfiguration;

        /// <summary>
        /// The operations considered by the last IsOkToCloseExperiment call; the timer handler
        /// polls this same list later.
        /// </summary>
        private static List<IStoppableOperation> s_operationList;
        /// <summary>
        /// Set by the timer handler to end the wait loop in _IsOKToCloseExperiment, and reset to
        /// false before each wait.
        /// </summary>
        private static bool s_cancellationComplete;


        //returns true if experiment can stop
        public static bool IsOkToCloseExperiment(bool isFromScript)
        {
            // Kept in a static field so that the cancellation timer handler, which runs later on
            // another thread, checks the same operations.
            s_operationList = _GetStoppableOperations(isFromScript);

            try
            {
                return _IsOKToCloseExperiment(isFromScript);
            }
            catch (InvalidOperationException ioNe)
            {
                // The InvalidOperationException raised for script callers is reported as a fatal
                // application failure and then rethrown to the caller.
                ExceptionReporter.Reporter.HandleException(ioNe, ExceptionStatus.FatalApplicationFailure);
                throw;
            }
        }


        //returns true if experiment can stop
        private static bool _IsOKToCloseExperiment(bool isFromScript)
        {
            bool result = false;
            var isRunningOperations = false;
            var unstoppableOperations = false;

            string runningOperationsText = string.Empty;
            string unstoppableOperationsText = string.Empty;

            // Only running operations are examined. Each running operation's description is
            // appended to runningOperationsText with no separator, and each one that refuses
            // cancellation is also appended to unstoppableOperationsText followed by a newline.
            foreach (IStoppableOperation operation in s_operationList.Where(operation => operation.IsOperationRunning))
            {
                // at least one cancellable operation is running
                if (!operation.AllowOperationToBeCanceled)
                {
                    unstoppableOperations = true;
                    unstoppableOperationsText += operation.OperationDescription;
                    unstoppableOperationsText += "\n";
                }

                isRunningOperations = true;
                runningOperationsText += operation.OperationDescription;
            }

            // With nothing running, closing is allowed without asking the user or cancelling
            // anything.
            if (!isRunningOperations)
            {
                return true;
            }

            // One non-cancellable operation is enough to refuse. Example: acquisition running with
            // cancellation allowed and measurement running without it gives a warning that lists
            // only the measurement, and the result is false.
            if (unstoppableOperations)
            {
                _PromptNotOKToCloseExperiment(unstoppableOperationsText);
                return false;
            }

            // all the running cancellable operations are in fact cancellable
            if (isFromScript)
            {
                // A script cannot answer a dialog, so the call fails instead, with the running
                // descriptions appended; IsOkToCloseExperiment reports and rethrows it.
                const string msg = "Can not change experiments while operations are running, cancel operation before changing the experiment.\n";

                throw new InvalidOperationException(msg + runningOperationsText);
            }

            // invocation of measurement or scripting from the UI 
            // let user know and determine their wishes.
            bool cancel = _PromptOKToCloseExperiment(runningOperationsText);
            // Only a Yes answer cancels; any other answer returns false and leaves the operations
            // running.
            if (cancel)
            {
                result = true;
                // user wishes to have all the operations cancelled.
                foreach (var operation in s_operationList.Where(operation => operation.IsOperationRunning))
                {
                    // This only requests cancellation; the operations may keep running for a
                    // while, which is why the timed wait follows.
                    operation.CancelOperation();
                }

                // wait for the operations to stop
                // if they don't stop in some time call this routine again and 
                // notify the user
                s_cancellationComplete = false;
                bool operationComplete = false;
                // Must come after the reset of s_cancellationComplete, or a true value left from
                // an earlier wait would end the loop at once.
                _StartWaitingForCancellations();
                // Loops until the timer handler sets s_cancellationComplete. Each pass copies the
                // flag through a delegate handed to AppContext.InvokeAtLowPriority instead of
                // reading it directly.
                while (!operationComplete)
                {
                    Action e = delegate { operationComplete = s_cancellationComplete; };
                    AppContext.InvokeAtLowPriority(e);
                }
            }

            return result;
        }

        private static void _PromptNotOKToCloseExperiment(string runningOperationsText)
        {
            // The warning is the lead-in text, the newline-separated list of non-cancellable
            // operations, then the closing text, all taken from UserStrings.
            string userInteractionString = String.Format(CultureInfo.CurrentCulture, "{0}{1}{2}",
                                                         UserStrings.NotOKToCloseExperimentWhileRunningOperation,
                                                         runningOperationsText,
                                                         UserStrings.NotOKToCloseExperimentOK);
            QueryUser.DisplayWarningDialog(userInteractionString);
        }

        private static bool _PromptOKToCloseExperiment(string runningOperationsText)
        {
            bool result = false;

            string userInteractionString = String.Format(CultureInfo.CurrentCulture, "{0}{1}{2}",
                                                         UserStrings.OKToCloseExperimentWhileRunningOperation,
                                                         runningOperationsText,
                                                         UserStrings.OKToCloseExperimentYesNo);
            // Yes is passed as the dialog default; only an explicit Yes result makes the method
            // return true.
            DialogResult dlgResult = QueryUser.DisplayYesNoDialog(userInteractionString, DialogResult.Yes);

            if (dlgResult == DialogResult.Yes)
            {
                result = true;
            }
            return result;
        }

        private static void _StartWaitingForCancellations()
        {
            //set the timeout time to some number of seconds from now
            s_timerTimeoutTime = DateTime.Now.AddSeconds(20);
            // A 1000 ms interval against a 20 second deadline means the handler runs about twenty
            // times before giving up. The timer is single-shot, so this Start fires once and the
            // handler restarts it.
            s_timer.Interval = 1000;
            s_timer.Start();
        }

        /// <summary>
        /// Runs on a thread-pool thread, because no SynchronizingObject is set on the timer. For
        /// each operation in s_operationList it reads the running and cancel-supported state
        /// through AppContext.Invoke. An operation that does not support cancellation counts as
        /// stopped even if it is still running.
        /// </summary>
        private void _WaitForCancellationTimerElapsedHandler(object sender, ElapsedEventArgs e)
        {
            bool cancellationRequestsTimedOut = false;

            foreach (IStoppableOperation operation in s_operationList)
            {
                bool operationIsRunning = false;
                IStoppableOperation o = operation; // Capture loop variable for delegate.
                Action f = delegate { operationIsRunning = o.IsOperationRunning && o.IsOperationCancelSupported; };
                AppContext.Invoke(f);

                if (operationIsRunning)
                {
                    cancellationRequestsTimedOut = true;
                }
            }

            // All cancellable operations have stopped, so the waiting loop is released and the
            // timer is left stopped.
            if (!cancellationRequestsTimedOut)
            {
                s_cancellationComplete = true;
                return;
            }

            // Once past the deadline, it posts notification 1007 as an error and still marks the
            // wait complete, so the loop ends and the close goes ahead with result true.
            if (DateTime.Now >= s_timerTimeoutTime)
            {
                s_notificationHelper.Post(1007, NotificationSeverity.Error);
                s_cancellationComplete = true;
                return;
            }

            //start the waiting again
            s_timer.Start();
            // Reaching this line means some operation is still running before the deadline; the
            // timer was restarted just above for another one-second wait.
            return;
        }

        #endregion

        #region startup/shutdown procedures
        public GlobalConfiguration GlobalConfiguration { get; private set; }

        /// <summary>
        /// Static, created anew in each _Initialize and shut down in Shutdown.
        /// </summary>
        public static PowerPointExporter PowerPointExporter { get; private set; }

        public string CompanyName { get; private set; }
        public string VersionString { get; private set; }
        public int MajorVersion { get; private set; }
        public int MinorVersion { get; private set; }
        public int BuildNumber { get; private set; }
        public int RevisionNumber { get; private set; }
        /// <summary>
        /// These three read straight from License on every access and are not cached.
        /// </summary>
        public int SystemId { get { return (int)License.SystemID; } }
        public string RegisteredUser { get { return License.User; } }
        public string RegisteredOrganization { get { return License.Organization; } }
        public string Copyright { get; private set; }
        public string Trademarks { get; private set; }

        /// <summary>
        /// Also becomes true when custom module editor mode is active, whatever the isOffline
        /// argument said.
        /// </summary>
        public static bool IsOffline { get; private set; }
        public static bool IsCustomModuleEditor { get; private set; }
        public static bool IsHighSpeedAcquisitionAvailable { get; private set; }
        internal static bool IsFrapAvailable { get; private set; }
        public static bool IsTestScriptingEnabled { get; private set; }

        //the following are used to determine if a feature in the UI
        //can be changed by the user and if it is displayed for a user

        public static StateAccessParameter IsHardwareSetupTabVisible { get; private set; }
        public static StateAccessParameter InteractiveTabAccessState { get; private set; }
        public static StateAccessParameter MultidimensionalTabAccessState { get; private set; }
        public static StateAccessParameter IsZallevelDsdTabVisible { get; private set; }
        public static StateAccessParameter HighSpeedTabStateAccess { get; private set; }
        public static ValueParameter<bool> IsFavoritesDisplayed { get; private set; }
        public static StateAccessParameter FrapTabStateAccess { get; private set; }
        public static StateAccessParameter IsFrapModeVisible { get; private set; }

        private const string _HardwareTabVisibleStateAccessParameterId = "HardwareTabVisibleId";
        private const string _InteractiveTabVisibleStateAccessParameterId = "InteractiveTabVisibleId";
        private const string _OpenExperimentStateAccessParameterId = "MayUserOpenExperimentId";
        private const string _ModifyExperimentsStateAccessParameterId = "MayUserModifyExperimentsId";
        private const string _BrowseDatasetsStateAccessParameterId = "MayUserBrowseDatasetsId";
        private const string _RunMeasurementStateAccessParameterId = "MayUserRunMeasurementsId";
        private const string _RunScriptsStateAccessParameterId = "MayUserRunScriptsId";
        private const string _MultidimensionalTabVisibleStateAccessParameterId = "MultidimensionalTabVisibleId";
        private const string _ZallevelDsdTabVisibleStateAccessParameterId = "ZallevelDSDTabVisibleId";
        private const string _HighSpeedAcquisitionTabVisibleStateAccessParameterId = "HighSpeedAcquisitionTabVisibleId";
        private const string _FrapTabVisibleStateAccessParameterId = "FrapTabVisibleId";

        public static StateAccessParameter MayUserOpenExperiment { get; private set; }
        public static StateAccessParameter MayUserModifyExperiments { get; private set; }
        public static StateAccessParameter MayUserRunMeasurements { get; private set; }

        [SuppressMessage("Microsoft.Naming", "CA1702:CompoundWordsShouldBeCasedCorrectly", MessageId = "Datasets")]
        public static StateAccessParameter MayUserBrowseDatasets { get; private set; }
        public static StateAccessParameter MayUserRunScripts { get; private set; }

        public static ResponsivenessLogicComponent ResponsivenessLogic { get { return Singleton<ResponsivenessLogicComponent>.UniqueInstance; } }
        public static RegionCreator RegionCreator { get { return Singleton<RegionCreator>.UniqueInstance; } }

        /// <summary>
        /// Handle to the acquisition subsystem, for use by other components.  Use the UI-related acquisition functions in acquisitionUI.cs 
        /// to perform the acquisitions themselves.
        /// </summary>
        public static AcquisitionComponent Acquisition
        {
            // Returns null whenever offline, so code that can run in offline mode has to check for
            // null, as _GetStoppableOperations does.
            get { return IsOffline ? null : Singleton<AcquisitionComponent>.UniqueInstance; }
        }

        public static SingleImageAcquisitionComponent SingleImageAcquisition { get { return Singleton<SingleImageAcquisitionComponent>.UniqueInstance; } }
        public static IMeasurementComponent Measurement { get; private set; }

        public static ICustomAnalysisComponent AnalysisCreation { get; private set; }

        public static ILogicComponent RemoteCustomAnalysis
        {
            get { return s_remoteCustomAnalysis; }
        }
        private static ILogicComponent s_remoteCustomAnalysis;

        public static StatusOutputComponent StatusOutput { get { return Singleton<StatusOutputComponent>.UniqueInstance; } }
        internal static ThreadManagerComponent ThreadManager { get { return Singleton<ThreadManagerComponent>.UniqueInstance; } }

        public static IScriptingComponent Scripting { get; private set; }

        public static UiComponent Ui { get { return Singleton<UiComponent>.UniqueInstance; } }

        public static ExperimentComponent ExperimentComponent { get { return Singleton<ExperimentComponent>.UniqueInstance; } }

        private ILogicComponent _threeDComponent;
        private ILogicComponent _helpComponent;

        public ILogicComponent ThreeDComponent { get { return _threeDComponent; } }
        public ILogicComponent Help { get { return _helpComponent; } }
        public static MemoryUsage MemoryUsage { get { return Singleton<MemoryUsage>.UniqueInstance; } }

        public static IZallevelDsdComponent ZallevelDsdComponent
        {
            get
            {
                // Determine proper instance to return.
                // Need license to control use of DSD features
                if (!s_useDsd)
                {
                    IZallevelDsdComponent zallevelDsdComponentStub = Singleton<ZallevelDsdComponentStub>.UniqueInstance;
                    return zallevelDsdComponentStub;
                }

                // If DSD is in use, return the dsd component
                return Singleton<ZallevelDsdComponent>.UniqueInstance;
            }
        }
        #endregion

        /// <summary>
        /// Set up parameters which control access to app functions depending on the license
        /// </summary>
        private void _SetRemoteAnalysisConfiguration()
        {
            // The five access parameters are visible only outside custom module editor mode.
            // _CreateStateAccessParameters must run first, since the parameters are null before
            // then.
            bool state = !IsCustomModuleEditor;

            MayUserOpenExperiment.SetIsVisible(state);
            MayUserModifyExperiments.SetIsVisible(state);
            MayUserBrowseDatasets.SetIsVisible(state);
            MayUserRunMeasurements.SetIsVisible(state);
            MayUserRunScripts.SetIsVisible(state);
        }

        private void _CreateStateAccessParameters()
        {
            // Each parameter is created with a null first argument and a fixed string id from the
            // constants above.
            MayUserOpenExperiment = StateAccessParameter.Create(null, _OpenExperimentStateAccessParameterId);
            MayUserModifyExperiments = StateAccessParameter.Create(null, _ModifyExperimentsStateAccessParameterId);
            MayUserRunMeasurements = StateAccessParameter.Create(null, _RunMeasurementStateAccessParameterId);
            MayUserBrowseDatasets = StateAccessParameter.Create(null, _BrowseDatasetsStateAccessParameterId);
            MayUserRunScripts = StateAccessParameter.Create(null, _RunScriptsStateAccessParameterId);
        }

        /// <summary>
        /// The order of steps matters. Transforms are initialized before the Measurement choice
        /// queries the catalog. Access parameters exist before their visibility is set. Components
        /// are created before they are looked up, and every component is initialized before any of
        /// them runs ApplyConfiguration.
        /// </summary>
        private void _Initialize(ErrorNotificationHandler errorNotificationHandler, CompositionContainer container, bool isOffline)
        {
            s_log.Info("ApplicationLogic: Initialization");

            // Must come first, because the Measurement selection below calls
            // TransformCatalog.Catalog.DoAnyApplicationModulesExist.
            _InitializeTransforms(container);

            // Example: isOffline is false but the startup dictionary holds the OfflineMode key, so
            // IsOffline becomes true.
            IsOffline = _startupConfiguration.ContainsKey(OfflineModeKey) || isOffline;
            // Editor mode needs both the startup key and the license feature; the key alone leaves
            // it false.
            IsCustomModuleEditor = _startupConfiguration.ContainsKey(CustomModuleEditorKey)
                && License.IsFeatureEnabled("Custom Module Editor Application");

            // The custom module editor always runs offline.
            if (IsCustomModuleEditor && !isOffline)
            {
                IsOffline = true;
            }

            // Either license feature selects the real analysis creation component; with neither, a
            // fake implementation is assigned so AnalysisCreation is still set.
            AnalysisCreation = License.IsFeatureEnabled("Custom Module Editor Application") ||
                               License.IsFeatureEnabled("Analysis Builder")
                                   ? (ICustomAnalysisComponent)new CustomAnalysisComponent()
                                   : new FakeCustomAnalysisComponent();

            // The real measurement component is chosen if any of three license features is enabled
            // or the catalog has any application modules; otherwise the fake one is used.
            if (License.IsFeatureEnabled("Measurements") ||
                License.IsFeatureEnabled("Analysis Builder") ||
                License.IsFeatureEnabled("Custom Module Editor Application") ||
                TransformCatalog.Catalog.DoAnyApplicationModulesExist())
            {
                Measurement = new MeasurementComponent();
            }
            else
            {
                Measurement = new FakeMeasurementComponent();
            }

            // Both features depend on acquisition, so they are unavailable whenever IsOffline is
            // true, even with a license.
            IsHighSpeedAcquisitionAvailable = !IsOffline
                                              && License.IsFeatureEnabled("High Speed Acquisition");
            IsFrapAvailable = !IsOffline
                                              && License.IsFeatureEnabled("Targeted Illumination");

            // Taken from the isOffline argument, not from IsOffline, so the OfflineMode key and
            // editor mode do not change it. It gates the interactive and multidimensional tabs in
            // _AcquisitionModeChanged.
            _isMdaAcquisitionAvailable = !isOffline;

            // Determine whether DSD features are to be enabled
            s_useDsd = !IsOffline && License.IsFeatureEnabled("Zallevel DSD");

            IsTestScriptingEnabled = _startupConfiguration.ContainsKey(TestScripting);

            AssignErrorDisplayDelegate(errorNotificationHandler);
            // A repeat call after a successful initialization throws LogicFailureException here.
            if (_isInitialized)
            {
                throw new LogicFailureException("The ApplicationLogic should not be initialized multiple times.");
            }

            _InitializeAssemblyProperties();

            ImageIO.Initialize();

            // An ImageIO start-up problem is only a warning: notification 1300 carries
            // ImageIO.LastError and initialization continues.
            if (ImageIO.LastError != null)
            {
                s_notificationHelper.Post(1300, NotificationSeverity.Warning, ImageIO.LastError);
            }

            // Initialize the UEM storage after we load the configurations.
            _LoadPersistentConfiguration();

            // The acquisition subsystem is switched off when offline and on otherwise, before any
            // component is created.
            if (IsOffline)
            {
                AcquisitionManager.DisableAcquisitionSubsystem();
            }
            else
            {
                AcquisitionManager.EnableAcquisitionSubsystem();
            }

            //shared parameters
            _CreateStateAccessParameters();

            //set the visibility of the shared parameters
            _SetRemoteAnalysisConfiguration();

            // Components must exist before the null assignments and lookups below.
            _CreateComponents(container);

            //built with flagged components, so be sure to null out any disabled ones
            if (IsCustomModuleEditor)
            {
                // Editor mode drops the ThreeD component and keeps remote custom analysis;
                // otherwise it is the reverse. Assigning null keeps the key, so the TryGetValue
                // calls below give null for the dropped one, and also when the container exported
                // no such component.
                _components["BelleRoComponent.ThreeDComponent"] = null;
            }
            else
            {
                _components["BelleRoComponent.RemoteCustomAnalysisComponent"] = null;
            }

            // TryGetValue leaves the field null when the key is absent or its value was set to
            // null above.
            _components.TryGetValue("BelleRoComponent.RemoteCustomAnalysisComponent", out s_remoteCustomAnalysis);
            _components.TryGetValue("BelleRoComponent.Help", out _helpComponent);
            _components.TryGetValue("BelleRoComponent.ThreeDComponent", out _threeDComponent);

            // Runs before the Initialize loop so the chosen scripting component, real or fake, is
            // in the map and gets initialized. It also ensures Scripting is set before it is used
            // below.
            _ConfigureScriptingComponent();

            // Every non-null component is initialized before any of them applies configuration in
            // the second loop.
            foreach (var value in _components.Values.Where(v => v != null))
            {
                value.Initialize(container);
            }

            // This should not be set in low overhead mode.
            if (!IsOffline)
            {
                // Script running from a file is tied to the device control state. Acquisition is
                // null offline, hence the check.
                Scripting.RunScriptFromFile.AddModifiableDependencyOn(Acquisition.DeviceControlStateAccess);
            }

            foreach (var value in _components.Values.Where(v => v != null))
            {
                value.ApplyConfiguration();
            }

            // Hide the script menu option 
            if (!Scripting.IsComponentActive)
            {
                // The menu entry was already hidden in editor mode; this also hides it when the
                // chosen scripting component reports itself inactive.
                MayUserRunScripts.SetIsVisible(false);
            }

            // Build and hook StateAccessParameters for visibility of UI tabs
            IsHardwareSetupTabVisible = StateAccessParameter.Create(null, _HardwareTabVisibleStateAccessParameterId);
            // Hardware tab visibility follows the UI setting through
            // _HardwareSetupTabEnabledChanged, and the immediate update sets its initial state.
            IsHardwareSetupTabVisible.AddDependencyOn(Ui.Settings.IsHardwareSetupTabEnabled, _HardwareSetupTabEnabledChanged);
            _UpdateHardwareTabVisibility();

            InteractiveTabAccessState = StateAccessParameter.Create(null, _InteractiveTabVisibleStateAccessParameterId);
            MultidimensionalTabAccessState = StateAccessParameter.Create(null, _MultidimensionalTabVisibleStateAccessParameterId);
            IsZallevelDsdTabVisible = StateAccessParameter.Create(null, _ZallevelDsdTabVisibleStateAccessParameterId);
            HighSpeedTabStateAccess = StateAccessParameter.Create(null, _HighSpeedAcquisitionTabVisibleStateAccessParameterId);
            FrapTabStateAccess = StateAccessParameter.Create(null, _FrapTabVisibleStateAccessParameterId);

            IsFrapModeVisible = StateAccessParameter.Create(null, "FrapModeVisibleStateAccess");

            // A persistent bool parameter that defaults to false.
            IsFavoritesDisplayed = ValueParameter<bool>.Create(null, "IsFavoritesDisplayed", "Favorites", "Favorites", false);
            IsFavoritesDisplayed.SetIsPersistent(true);

            if (!IsOffline)
            {
                // Online only: tab states follow the protocol's acquisition mode, both through the
                // parameter dependency and through a PropertyChanged event for mode updates that
                // come from XML.
                var protocol = AcquisitionManager.Manager.ProtocolManager;

                var acquisitionModeParm = protocol.AcquisitionMode;

                // set UI state based upon acquisition mode
                InteractiveTabAccessState.AddDependencyOn(acquisitionModeParm, _AcquisitionModeChanged);
                protocol.PropertyChanged += _HandleAcquisitionModeChanged;

                // Links the high-speed acquire state and the targeted-illumination pulse state to
                // their tab state-access parameters through AddModifiableDependencyOn.
                Acquisition.ProtocolManager.HighSpeedAcquisitionSettings.AcquireStateAccess.AddModifiableDependencyOn(HighSpeedTabStateAccess);
                AcquisitionManager.Manager.Frap.FrapPulseStateAccess.AddModifiableDependencyOn(FrapTabStateAccess);
            }
            else
            {
                // Offline, the acquisition tabs are hidden and locked outright, because the mode
                // handlers that would drive them are not hooked.
                InteractiveTabAccessState.SetIsVisible(false);
                InteractiveTabAccessState.SetIsModifiable(false);
                MultidimensionalTabAccessState.SetIsVisible(false);
                MultidimensionalTabAccessState.SetIsModifiable(false);
                HighSpeedTabStateAccess.SetIsVisible(false);
                HighSpeedTabStateAccess.SetIsModifiable(false);
                FrapTabStateAccess.SetIsVisible(false);
                FrapTabStateAccess.SetIsModifiable(false);
            }

            //if component was not created, hide the tab
            if (!ZallevelDsdComponent.IsComponentActive)
            {
                // An inactive DSD component, whichever instance the accessor returned, hides its
                // tab.
                IsZallevelDsdTabVisible.SetIsVisible(false);
            }

            // A fresh GlobalConfiguration collects the settings of each non-null component.
            this.GlobalConfiguration = new GlobalConfiguration();
            foreach (var component in _components.Values.Where(component => component != null))
            {
                GlobalConfiguration.AddSettings(component);
            }

            PowerPointExporter = new PowerPointExporter();

            // Provide the PowerPointExport component that provides the interface to 
            // the data export library.  If PowerPoint is installed, then we'll also 
            // have the PowerPointDataExporterBridge component available to fill in the 
            // bits that actually work with PowerPoint.  If PowerPoint is not available, 
            // the interface remains null.
            if (PowerPointExporter.IsPowerPointInstalled)
            {
                // Only ArgumentNullException is caught; it is reported as recoverable and
                // initialization continues. Any other exception propagates out of _Initialize.
                try
                {
                    // The PPExport library will test whether the interface is null before 
                    // using it, so it's not a problem to try.
                    PowerPointExporter.Initialize(container.GetExportedValue<IPowerPointDataExporter>());
                }
                catch (ArgumentNullException anE)
                {
                    ExceptionReporter.Reporter.HandleException(anE, ExceptionStatus.RecoverableError);
                }
            }
            else
            {
                // When IsPowerPointInstalled is false, the exporter is initialized with null.
                PowerPointExporter.Initialize(null);
            }

            // Created only after all components have been configured.
            KeypadConfiguration = new KeypadConfiguration();

            // Attempt to leverage the method before it is used with a dummy call.  WCF attempts to code generate 
            // this method and does so in a dynamic assembly.  For this to succeed, it requires full trust.  
            // Our Task Engine does not have this, so we call the method here, when we already have the right 
            // permissions, to pre-create the code for later use.

            if (!IsOffline)
            {
                // The handler is called with null sender and arguments only for the warm-up;
                // offline there is no acquisition component to call.
                Acquisition.HandleLaserHardwareStateAccessChanged(null, null);
            }

            // Set only here, so an exception anywhere above leaves the instance uninitialized and
            // Shutdown will refuse to run.
            _isInitialized = true;
            s_log.Info("ApplicationLogic: Initialization complete");
        }

        /// <summary>
        /// Initialize transforms.  Must be called before it is used anywhere.
        /// </summary>
        /// <param name="container"></param>
        private void _InitializeTransforms(ExportProvider container)
        {
            // Passes the shared exception reporter so the catalog reports its own failures there.
            TransformCatalog.Catalog.Initialize(container, ExceptionReporter.Reporter);
        }

        /// <summary>
        /// Shut down transforms.
        /// </summary>
        private void _ShutdownTransforms()
        {
            // Called last in Shutdown, matching _InitializeTransforms running first in
            // _Initialize.
            TransformCatalog.Catalog.Shutdown();
        }

        /// <summary>
        /// Determines if any standalone transforms exist.
        /// </summary>
        /// <returns></returns>
        public bool DoAnyStandAloneTransformsExist
        {
            get
            {
                // True if the catalog has any application modules or the Measurements feature is
                // licensed; this is a subset of the conditions that select the real measurement
                // component.
                return TransformCatalog.Catalog.DoAnyApplicationModulesExist() || License.IsFeatureEnabled("Measurements");
            }
        }


        private void _ConfigureScriptingComponent()
        {
            ILogicComponent maybeScrpting;
            _components.TryGetValue("BelleRoComponent.Scripting", out maybeScrpting);

            // The exported component under the Scripting key is used only if the Scripting feature
            // is licensed and the component implements IScriptingComponent; otherwise a
            // FakeScriptingComponent takes its place.
            ILogicComponent scripting = License.IsFeatureEnabled("Scripting") && maybeScrpting is IScriptingComponent
                                            ? maybeScrpting
                                            : new FakeScriptingComponent();

            Scripting = scripting as IScriptingComponent;
            // Written back under the same key so later loops initialize and shut down the chosen
            // instance rather than the rejected one.
            _components["BelleRoComponent.Scripting"] = scripting;
        }

        private void _HandleAcquisitionModeChanged(object sender, System.ComponentModel.PropertyChangedEventArgs e)
        {
            // Only the AcquisitionModeUpdateFromXML property name is handled; it reruns the mode
            // logic as though the Value facet had changed.
            if (e.PropertyName.Equals("AcquisitionModeUpdateFromXML"))
            {
                _AcquisitionModeChanged(Facets.Value);
            }
        }

        private void _AcquisitionModeChanged(Facets facets)
        {
            // Requires facets to equal Value exactly, so a combined facet set is ignored;
            // _HardwareSetupTabEnabledChanged tests the Value bit instead.
            if (facets != Facets.Value) { return; }

            var acquisitionModeCulture = AcquisitionManager.Manager.ProtocolManager.AcquisitionMode;

            // determine whether to show/hide interactive tab
            bool isInteractive = _isMdaAcquisitionAvailable && acquisitionModeCulture.GetValueAsEnum() == AcquisitionModeType.Interactive;
            // Example: with the mode set to Interactive and MDA available, the interactive tab is
            // shown and enabled while the multidimensional and high-speed tabs are hidden and
            // locked, since each tab gets its own comparison.
            InteractiveTabAccessState.SetIsVisible(isInteractive);
            InteractiveTabAccessState.SetIsModifiable(isInteractive);

            // determine whether to show/hide multidimensional setup/acquisition tab
            bool isMultidimensional = _isMdaAcquisitionAvailable && acquisitionModeCulture.GetValueAsEnum() == AcquisitionModeType.Multidimensional;
            MultidimensionalTabAccessState.SetIsVisible(isMultidimensional);
            MultidimensionalTabAccessState.SetIsModifiable(isMultidimensional);

            // determine whether to show/hide high speed acquisition setup/acquisition tab
            bool isHighSpeed = IsHighSpeedAcquisitionAvailable && acquisitionModeCulture.GetValueAsEnum() == AcquisitionModeType.HighSpeedAcquisition;
            HighSpeedTabStateAccess.SetIsVisible(isHighSpeed);
            HighSpeedTabStateAccess.SetIsModifiable(isHighSpeed);

            // Reapplies laser hardware state handling after every mode change; this path is only
            // hooked online, so Acquisition is not the offline null here.
            Acquisition.HandleLaserHardwareStateAccessChanged(null, null);
        }

        private bool _isMdaAcquisitionAvailable;

        private void _UpdateHardwareTabVisibility()
        {
            // Offline always hides the tab, regardless of the UI setting.
            IsHardwareSetupTabVisible.SetIsVisible(!IsOffline && Ui.Settings.IsHardwareSetupTabEnabled.GetValue());
        }

        private void _HardwareSetupTabEnabledChanged(Facets facet)
        {
            // Reacts whenever the Value bit is set, even if other facets changed at the same time.
            if ((facet & Facets.Value) == Facets.Value)
            {
                _UpdateHardwareTabVisibility();
            }
        }

        /// <summary>
        /// Returns the first matching attribute, searching with inherit set to true, or null when
        /// the assembly is null or has none.
        /// </summary>
        private static T _Attribute<T>(Assembly assembly) where T : Attribute
        {
            if (assembly == null)
            {
                return null;
            }

            object[] attributes = assembly.GetCustomAttributes(typeof(T), true);
            if (attributes.Length == 0)
            {
                return null;
            }

            return attributes[0] as T;
        }

        private void _InitializeAssemblyProperties()
        {
            // Reads attributes of the assembly that holds this code. The results are dereferenced
            // directly, so all four attributes must be present.
            var assembly = Assembly.GetExecutingAssembly();

            var companyAttribute = _Attribute<AssemblyCompanyAttribute>(assembly);
            CompanyName = companyAttribute.Company;

            var versionAttribute = _Attribute<AssemblyFileVersionAttribute>(assembly);
            VersionString = versionAttribute.Version;

            var copyrightAttribute = _Attribute<AssemblyCopyrightAttribute>(assembly);
            Copyright = copyrightAttribute.Copyright;

            var trademarkAttribute = _Attribute<AssemblyTrademarkAttribute>(assembly);
            Trademarks = trademarkAttribute.Trademark;

            string[] split = VersionString.Split('.');
            if (split.Length == 4)
            {
                MajorVersion = int.Parse(split[0], CultureInfo.InvariantCulture);
                MinorVersion = int.Parse(split[1], CultureInfo.InvariantCulture);
                BuildNumber = int.Parse(split[2], CultureInfo.InvariantCulture);
                RevisionNumber = int.Parse(split[3], CultureInfo.InvariantCulture);
            }
        }

        internal string ApplicationConfigurationFile { get; private set; }
        private void _LoadPersistentConfiguration()
        {
            // An explicit SetConfigurationFileName takes precedence. Its value is cast with as, so
            // a non-string value gives a null file name.
            if (_startupConfiguration.ContainsKey(SetConfigurationFileNameKey))
            {
                ApplicationConfigurationFile = _startupConfiguration[SetConfigurationFileNameKey] as string;
            }
            else
            {
                // Otherwise the name comes from formatting
                // UserStrings.DefaultConfigurationFileName with the base folder name and joining
                // it to the shared instance's ConfigurationFolder, which Initialize set.
                ApplicationConfigurationFile = Path.Combine(UniqueInstance.ConfigurationFolder, string.Format(CultureInfo.InvariantCulture, UserStrings.DefaultConfigurationFileName, ApplicationData.BaseApplicationConfigurationFolderNameNoSpaces));
            }

            //immediate configuration file snapshot
            string configurationFileToLoad = ApplicationConfigurationFile;

            // Suppressing start-up loading passes null to UemStorage for loading and skips the
            // snapshot, but the same file can still be saved at shutdown.
            if (_startupConfiguration.ContainsKey(SuppressStartupConfigurationFileKey))
            {
                configurationFileToLoad = null;
            }
            else
            {
                CaptureSettings.UniqueInstance.CaptureFileSnapshot(ApplicationConfigurationFile, Path.GetFileName(ApplicationConfigurationFile));
            }

            string configurationFileToSave = ApplicationConfigurationFile;
            // Suppressing shutdown saving passes null for saving and skips the deferred capture;
            // loading is unaffected.
            if (_startupConfiguration.ContainsKey(SuppressShutdownConfigurationFileKey))
            {
                configurationFileToSave = null;
            }
            else
            {
                CaptureSettings.UniqueInstance.CaptureFileDeferred(configurationFileToSave, Path.GetFileName(configurationFileToSave));
            }

            // Storage receives both paths at once, and either may be null because of the suppress
            // keys.
            UemStorage.Initialize(configurationFileToLoad, configurationFileToSave);

            // Example: a base folder name X gives XApplicationState.xml as the capture name, whose
            // content comes later from UemStorage.SaveConfigurationToSpecifiedLocation.
            string applicationStateFileName =
                string.Format(CultureInfo.InvariantCulture, "{0}ApplicationState.xml", ApplicationData.BaseApplicationConfigurationFolderNameNoSpaces);
            CaptureSettings.UniqueInstance.CaptureSettingsDeferred(UemStorage.SaveConfigurationToSpecifiedLocation,
                applicationStateFileName);

            // Only the presence of the NoLogo key counts.
            StartedWithNoLogo = _startupConfiguration.ContainsKey(NoLogoKey);
        }

        public static bool StartedWithNoLogo { get; private set; }

        /// <summary>
        /// Public entry point. It stores the folder and startup dictionary that _Initialize and
        /// _LoadPersistentConfiguration read, runs _Initialize, then creates the cancellation
        /// timer. If _Initialize throws, the timer is never created.
        /// </summary>
        public void Initialize(string configurationFolder, ErrorNotificationHandler errorNotificationHandler, IDictionary<string, object> startupConfiguration, CompositionContainer container, bool isOffline)
        {
            ConfigurationFolder = configurationFolder;
            _startupConfiguration = startupConfiguration;

            _Initialize(errorNotificationHandler, container, isOffline);

            // Setup a timer for waiting for cancellations
            s_timer = new Timer { AutoReset = false, Enabled = false };
            // The handler is an instance method but works only on static fields; it is attached
            // once per Initialize call.
            s_timer.Elapsed += _WaitForCancellationTimerElapsedHandler;
        }

        public void PostInitialize()
        {
            // Queued with BeginInvoke, so PostInitialize returns at once. The components'
            // PostInitialize runs later on the application context, over whatever non-null entries
            // the map holds at that time.
            Action r = delegate
            {
                foreach (var value in _components.Values.Where(v => v != null))
                {
                    value.PostInitialize();
                }
            };

            AppContext.BeginInvoke(r);
        }

        public void Shutdown()
        {
            s_log.Info("ApplicationLogic: Shutdown");

            // Calling Shutdown without a completed _Initialize throws InvalidOperationException.
            if (!_isInitialized)
            {
                throw new InvalidOperationException("The ApplicationLogic should not be shutdown when it is not initialized.");
            }

            // The acquisition-mode dependency was only added online, so it is only cleared then.
            if (!IsOffline)
            {
                InteractiveTabAccessState.ClearAllDependencies();
            }

            // Pending application-context work is flushed before the components shut down.
            AppContext.FlushQueue();
            // Components shut down before parameters, storage, ImageIO and transforms, which were
            // set up before the components during start-up.
            _ShutdownComponents();
            PowerPointExporter.Shutdown();

            // All parameters removed
            ApplicationParameterSuite.ClearAll();

            // Shutdown the UEM storage.
            UemStorage.Shutdown();
            ImageIO.Shutdown();

            _ShutdownTransforms();

            // Cleared last, so a failure in any step above leaves the flag set.
            _isInitialized = false;
            s_log.Info("ApplicationLogic: Shutdown complete");
        }

        private void _CreateComponents(ExportProvider exports)
        {
            // A second build is rejected; only _ShutdownComponents empties the map again.
            if (_components.Count != 0)
            {
                throw new LogicFailureException("Components have already been initialized.");
            }

            // Built-in singletons are added with Add, which throws ArgumentException if two share
            // a UniqueId. The acquisition and single-image acquisition components are skipped
            // offline.
            _components.Add(StatusOutput.UniqueId, StatusOutput);
            _components.Add(ThreadManager.UniqueId, ThreadManager);
            // Only start the acquisition subsystem if we are not in offline mode.
            // This preserves the no-initialization semantics that are required to 
            // run in offline mode from a-Start.
            if (!IsOffline)
            {
                _components.Add(Acquisition.UniqueId, Acquisition);
            }
            _components.Add(ResponsivenessLogic.UniqueId, ResponsivenessLogic);
            _components.Add(ExperimentComponent.UniqueId, ExperimentComponent);
            if (!IsOffline)
            {
                _components.Add(SingleImageAcquisition.UniqueId, SingleImageAcquisition);
            }
            _components.Add(Measurement.UniqueId, Measurement);
            _components.Add(AnalysisCreation.UniqueId, AnalysisCreation);
            _components.Add(Ui.UniqueId, Ui);
            _components.Add(MemoryUsage.UniqueId, MemoryUsage);
            _components.Add(ZallevelDsdComponent.UniqueId, ZallevelDsdComponent);

            // retrieved components created from the License file
            IEnumerable<ILogicComponent> components = exports.GetExportedValues<ILogicComponent>();
            // Container exports are added only when their UniqueId is not already present.
            // Built-ins therefore take precedence, and of two exports sharing an id, the first one
            // enumerated is kept.
            foreach (var component in components.Where(component => !_components.ContainsKey(component.UniqueId)))
            {
                _components[component.UniqueId] = component;
            }
        }

        [SuppressMessage("Microsoft.Design", "CA1031:DoNotCatchGeneralExceptionTypes")]
        private void _ShutdownComponents()
        {
            // An empty map throws here; _CreateComponents is the only method that fills it.
            if (_components.Count == 0)
            {
                throw new LogicFailureException("Components have not been initialized yet.");
            }

            try
            {
                // Every component gets PreShutdown before any of them is shut down.
                foreach (var value in _components.Values.Where(v => v != null))
                {
                    value.PreShutdown();
                }

                // Pushing in enumeration order and then popping reverses that order, so
                // UpdateConfiguration and Shutdown run from the last component enumerated to the
                // first.
                var stack = new Stack<ILogicComponent>();
                foreach (var value in _components.Values.Where(v => v != null))
                {
                    stack.Push(value);
                }

                while (stack.Count > 0)
                {
                    var c = stack.Pop();
                    try
                    {
                        // Each component writes its configuration back just before it shuts down.
                        c.UpdateConfiguration();
                        c.Shutdown();
                    }
                    catch (Exception e)
                    {
                        // The first component that fails is reported and stops the loop.
                        // Components still on the stack are not shut down, and the finally block
                        // still empties the map.
                        ExceptionReporter.Reporter.HandleException(e, ExceptionStatus.UnrecoverableError);
                        throw new LogicFailureException("Component failed to shutdown properly", e);
                    }
                }
            }
            finally
            {
                _components.Clear();
            }
        }

        public void MoveDeviceByApplyingMouseWheelScrollLines(double scrollLines)
        {
            // Requires online mode, because Acquisition is null offline.
            Acquisition.RouteMouseWheelMovementToDevice(scrollLines);
        }

        public KeypadConfiguration KeypadConfiguration { get; private set; }

        #endregion Initialization

        #region Logging

        /// <summary>
        /// Static logger for this type, used for the start and completion messages of
        /// initialization and shutdown.
        /// </summary>
        private static readonly IStatusLog s_log = StatusOutputManager.GetLoggerByType(typeof(ApplicationLogic));
        private static readonly NotificationHelper s_notificationHelper = new NotificationHelper(_FacilityID);

        #endregion Logging

        #region Configuration file stuff

        /// <summary>
        /// Startup dictionary keys read by _Initialize and _LoadPersistentConfiguration. Only
        /// SetConfigurationFileName's value is used; the rest take effect just by being present.
        /// </summary>
        public const string SetConfigurationFileNameKey = "SetConfigurationFileName";
        public const string SuppressShutdownConfigurationFileKey = "SuppressShutdownConfigurationFile";
        public const string SuppressStartupConfigurationFileKey = "SuppressStartupConfigurationFile";
        public const string NoLogoKey = "NoLogo";
        public const string OfflineModeKey = "OfflineMode";
        public const string TestScripting = "TestScripting";
        public const string CustomModuleEditorKey = "CustomModuleEditor";

        #endregion
    }
}
