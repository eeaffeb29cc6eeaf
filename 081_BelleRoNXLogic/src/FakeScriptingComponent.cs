/*
 * Provides a scripting component that runs no scripts but still exposes real parameter objects and
 * a usable resume event, so code that reads or binds those members receives objects created by the
 * parameter factories. The constructor creates every parameter with a null first argument and a
 * fixed name, and makes the running and paused states unmodifiable. The one behaviour with an
 * effect is pausing support: ExitPausedState signals the AutoResetEvent, which releases a thread
 * waiting on it. Run, publish, cleanup and abort methods have empty bodies, and IsInAbortState
 * stays false.
 */
using System;
using System.ComponentModel.Composition.Hosting;
using System.Threading;
using System.Windows.Threading;
using BelleRo.Globals;
using BelleRo.Utilities.Parameters;
using BelleRo.Utilities.Parameters.Windows;

namespace BelleRo.NX.Logic
{
    internal class FakeScriptingComponent : IScriptingComponent
    {
        #region Constructors

        public FakeScriptingComponent()
        {
            // Initialize state parameters.
            ScriptingRunningState = StateAccessParameter.Create(null, "fakeStateAccess");
            // The running and paused states are made unmodifiable; the idle and idle-or-paused
            // states keep whatever modifiability Create gives them.
            ScriptingRunningState.SetIsModifiable(false);
            ScriptingIdleState = StateAccessParameter.Create(null, "fakeIdleState");

            ScriptingIdleOrPausedState = StateAccessParameter.Create(null, "fakeIdleOrPausedState");

            ScriptingPausedState = StateAccessParameter.Create(null, "fakePausedState");
            ScriptingPausedState.SetIsModifiable(false);

            // Initialize value parameters.
            DebugOutput = ValueParameter<string>.Create(null, "fakeDebugOutput",
                String.Empty, String.Empty, String.Empty);

            // The "as" cast yields null instead of throwing if Create returns something other than
            // a PathParameter, which would leave ScriptLoadSavePath null.
            ScriptLoadSavePath = ValueParameter<string>.Create(null, "fakeLoadSavePath",
                String.Empty, String.Empty, String.Empty) as PathParameter;

            ScriptText = ValueParameter<string>.Create(null, "fakeScriptText",
                String.Empty, String.Empty, String.Empty);

            // Initialize command parameters.
            RunScriptFromFile = CommandParameter.Create(null, "fakeRunScript",
                        String.Empty, String.Empty, o => {});

            // Created unsignalled, so a thread waiting on it blocks until ExitPausedState calls
            // Set.
            ScriptResumeSynchronizationEvent = new AutoResetEvent(false);
        }

        #endregion

        #region Properties

        public void Initialize(CompositionContainer container)
        {
        }

        public ParameterSuite ConfigurationSettings
        {
            get { return null; }
        }
        public string ConfigurationSettingsPropertyName { get { return "ScriptingConfiguration"; } }
        public string UniqueId { get { return "BelleRoComponent.Scripting"; } }
        public bool IsComponentActive { get { return false; } }

        public void ApplyConfiguration()
        {
        }

        public void UpdateConfiguration()
        {
        }

        public void Shutdown()
        {
        }

        public void PostInitialize()
        {
        }

        public void PreShutdown()
        {
        }

        public bool IsOperationRunning { get { return false; } }
        public bool AllowOperationToBeCanceled { get { return true; } }
        public string OperationDescription { get { return string.Empty;  } }
        public void CancelOperation() { }
        public bool IsOperationCancelSupported { get { return true; } }

        #region CommandParameters

        #region GeneralCommands

        public StateAccessParameter ScriptingRunningState { get; private set; }
        public StateAccessParameter ScriptingIdleState { get; private set; }
        public StateAccessParameter ScriptingIdleOrPausedState { get; private set; }
        public StateAccessParameter ScriptingPausedState { get; private set; }
        public ValueParameter<string> DebugOutput { get; private set; }
        public PathParameter ScriptLoadSavePath { get; private set; }
        public ValueParameter<string> ScriptText { get; private set; }
        public CommandParameter RunScriptFromFile { get; private set; }

        #endregion

        #region Implementation of IScriptingComponent

        /// <summary>
        /// Does not reset the resume event, so a signal left over from an earlier ExitPausedState
        /// is still pending.
        /// </summary>
        public void EnterPausedState()
        {
        }

        public void ExitPausedState()
        {
            // Set releases one waiting thread and then the event resets itself; if no thread is
            // waiting, the signal stays set until the next wait consumes it.
            ScriptResumeSynchronizationEvent.Set();
        }

        public AutoResetEvent ScriptResumeSynchronizationEvent { get; private set; }

        public void PrintToDebugWindow(string text)
        {
        }

        /// <summary>
        /// Always true, whatever EnableUserInteractionWhileScripting holds.
        /// </summary>
        public bool IsUserInteractionAllowed { get { return true; } }
        /// <summary>
        /// Stores the value it is given, but nothing in this class reads it.
        /// </summary>
        public bool EnableUserInteractionWhileScripting { get; set; }

        public void SetExitApplicationOnScriptCompletion()
        {            
        }

        public void PublishObject(string name, object value)
        {
        }

        public void RetractObject(string name)
        {
        }
        
        /// <summary>
        /// The run methods, synchronous and Begin variants, have empty bodies; no script text or
        /// file is read.
        /// </summary>
        public void RunFragment(string scriptFragment)
        {
        }

        public void RunFile(string fileName)
        {
        }

        public void BeginRunFragment(string scriptFragment)
        {
        }

        public void BeginRunFile(string fileName)
        {           
        }

        /// <summary>
        /// The callback and its arguments are not stored, so they are never invoked, and
        /// unregistering has nothing to remove.
        /// </summary>
        public void RegisterCleanupCallback(Action<object> callback, params object[] arguments)
        {
        }

        public void UnregisterCleanupCallback(Action<object> callback, params object[] arguments)
        {            
        }

        public void AbortScript()
        {
        }

        public void CheckAbortState()
        {
        }

        /// <summary>
        /// No state is recorded, so IsInAbortState below still returns false after this call, and
        /// CheckAbortState never reacts.
        /// </summary>
        public void SetAbortState()
        {
        }

        public bool IsInAbortState
        {
            get { return false; }
        }
        #endregion
        #endregion

        #endregion
    }
}
