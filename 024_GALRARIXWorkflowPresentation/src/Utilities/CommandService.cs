/*
 * Handles the workflow designer's commands for five ids, which CanExecuteCommand and
 * IsCommandSupported both accept. ExecuteCommand either raises ShowPropertiesRequested for the
 * host to handle or acts on the debugger view's SelectedLocation. The parameters dictionary is not
 * read, so breakpoint commands always target the current selection.
 */
using System;
using System.Activities.Presentation.Debug;
using System.Activities.Presentation.Hosting;
using System.Collections.Generic;

namespace GALRARIX.Workflow.Presentation.Utilities
{
    /// <summary>
    /// Designer command service: "show properties" is passed on as ShowPropertiesRequested, the
    /// breakpoint commands go to the debug view at its selected location.
    /// </summary>
    public class CommandService : ICommandService
    {
        private readonly IDebuggerViewService _debugView;

        public CommandService(IDebuggerViewService debugView)
        {
            _debugView = debugView;
        }

        public event EventHandler ShowPropertiesRequested;

        /// <summary>
        /// No state is checked, so a supported command is always executable.
        /// </summary>
        public bool CanExecuteCommand(int commandId)
        {
            return IsCommandSupported(commandId);
        }

        public bool IsCommandSupported(int commandId)
        {
            switch (commandId)
            {
                case CommandValues.ShowProperties:
                case CommandValues.InsertBreakpoint:
                case CommandValues.DeleteBreakpoint:
                case CommandValues.EnableBreakpoint:
                case CommandValues.DisableBreakpoint:
                    return true;
                default:
                    // Any other id reports unsupported, and ExecuteCommand ignores it.
                    return false;
            }
        }

        public void ExecuteCommand(int commandId, Dictionary<string, object> parameters)
        {
            switch (commandId)
            {
                case CommandValues.ShowProperties:
                    ShowPropertiesRequested?.Invoke(this, EventArgs.Empty);
                    break;
                case CommandValues.InsertBreakpoint:
                    // New breakpoints start enabled, with the same Enabled | Bounded flags that
                    // EnableBreakpoint sets.
                    _debugView.InsertBreakpoint(_debugView.SelectedLocation, BreakpointTypes.Enabled | BreakpointTypes.Bounded);
                    break;
                case CommandValues.DeleteBreakpoint:
                    _debugView.DeleteBreakpoint(_debugView.SelectedLocation);
                    break;
                case CommandValues.EnableBreakpoint:
                    _debugView.UpdateBreakpoint(_debugView.SelectedLocation, BreakpointTypes.Enabled | BreakpointTypes.Bounded);
                    break;
                case CommandValues.DisableBreakpoint:
                    // Disabling clears only the Enabled flag; the breakpoint stays Bounded and in
                    // place, so EnableBreakpoint can restore it.
                    _debugView.UpdateBreakpoint(_debugView.SelectedLocation, BreakpointTypes.Bounded);
                    break;
            }
        }
    }
}
