using System;
using System.Threading;
using BelleRo.Utilities.Parameters;
using BelleRo.Utilities.Parameters.Windows;

namespace BelleRo.Globals
{
    /// <summary>
    /// Scripting component that is also a lifecycle component and a stoppable operation.
    /// </summary>
    public interface IScriptingComponent : ILogicComponent, IStoppableOperation
    {
        StateAccessParameter ScriptingRunningState { get; }
        StateAccessParameter ScriptingIdleState { get; }
        StateAccessParameter ScriptingIdleOrPausedState { get; }
        StateAccessParameter ScriptingPausedState { get; }
        ValueParameter<String> DebugOutput { get; }
        PathParameter ScriptLoadSavePath { get; }
        ValueParameter<String> ScriptText { get; }
        CommandParameter RunScriptFromFile { get; }
        /// <summary>
        /// Pausing and resuming pair with ScriptResumeSynchronizationEvent, an auto-reset event
        /// that releases one waiter per Set.
        /// </summary>
        void EnterPausedState();
        void ExitPausedState();
        AutoResetEvent ScriptResumeSynchronizationEvent { get; }
        void PrintToDebugWindow(string text);
        /// <summary>
        /// Whether the user may interact while a script runs.
        /// </summary>
        Boolean IsUserInteractionAllowed { get; }
        Boolean EnableUserInteractionWhileScripting { get; set; }
        /// <summary>
        /// Marks the application to exit once the script completes.
        /// </summary>
        void SetExitApplicationOnScriptCompletion();

        /// <summary>
        /// Makes an object visible to scripts by name; RetractObject removes it by the same name.
        /// </summary>
        void PublishObject(string name, object value);
        void RetractObject(string name);
        /// <summary>
        /// Run methods execute a fragment or file; the Begin forms start the same work without
        /// waiting.
        /// </summary>
        void RunFragment(string scriptFragment);
        void RunFile(string fileName);
        void BeginRunFragment(string scriptFragment);
        void BeginRunFile(string fileName);

        /// <summary>
        /// Registers a callback that cleans up after scripts that have crashed or aborted.  The callback is
        /// called after scripts abort with the arguments that are passed.
        /// </summary>
        /// <param name="callback">The callback method.</param>
        /// <param name="arguments">The callback methods arguments in order.</param>
        void RegisterCleanupCallback(Action<object> callback, params object[] arguments);

        /// <summary>
        /// Unregisters a callback that cleans up after crashed or aborted scripts.
        /// </summary>
        /// <param name="callback">The callback method.</param>
        /// <param name="arguments">The callback methods arguments in order.</param>
        void UnregisterCleanupCallback(Action<object> callback, params object[] arguments);

        /// <summary>
        /// Call this method to do a graceful exit from the script -- a synchronous call to force termination.
        /// </summary>
        void AbortScript();

        /// <summary>
        /// If the scripting component is in an abort state, return.  Otherwise, throw
        /// BelleRo.Scripting.Abort and force script execution to be terminated.
        /// </summary>
        void CheckAbortState();

        /// <summary>
        /// Place the scripting component in an abort state.
        /// </summary>
        void SetAbortState();

        /// <summary>
        /// Gets a value indicating whether the scripting component is in an abort state.
        /// </summary>
        /// <value>
        ///     <c>true</c> if this instance is in abort state; otherwise, <c>false</c>.
        /// </value>
        Boolean IsInAbortState { get; }
    }
}
