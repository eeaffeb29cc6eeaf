/*
 * Forwards breakpoint, current-location and debugging-state calls to the WorkflowDesigner's debug
 * manager view, offering it under both IDebuggerViewService and IDesignerDebugView. The view is
 * looked up again on every call and cast to DebuggerService. Every method and setter except
 * GetBreakpointLocations runs through the injected IDispatcher, as does the SelectedLocation
 * getter, while GetBreakpointLocations and the other property getters read the view directly on
 * the caller's thread.
 */
using System.Activities.Debugger;
using System.Activities.Presentation;
using System.Activities.Presentation.Debug;
using System.Activities.Presentation.Model;
using System.Activities.Presentation.Services;
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using System.Windows;
using DebuggerService = System.Activities.Presentation.Debug.DebuggerService;

namespace GALRARIX.Workflow.Presentation.Utilities
{
    class DesignerDebugViewWrapper : IDebuggerViewService, IDesignerDebugView
    {
        private readonly WorkflowDesigner _workflowDesigner;
        private readonly IDispatcher _dispatcher;

        public DesignerDebugViewWrapper(WorkflowDesigner workflowDesigner, IDispatcher dispatcher)
        {
            _workflowDesigner = workflowDesigner;
            _dispatcher = dispatcher;
        }

        /// <summary>
        /// The as cast gives null when the designer's debug view is not a DebuggerService; not
        /// caching it means each call sees the view the designer holds at that moment.
        /// </summary>
        private DebuggerService DesignerDebugView => _workflowDesigner.DebugManagerView as DebuggerService;

        public IDictionary<SourceLocation, BreakpointTypes> GetBreakpointLocations()
        {
            return DesignerDebugView.GetBreakpointLocations();
        }

        public void ResetBreakpoints()
        {
            _dispatcher.Invoke(()=>DesignerDebugView.ResetBreakpoints());
        }

        public void DeleteBreakpoint(SourceLocation sourceLocation)
        {
            _dispatcher.Invoke(() => DesignerDebugView.DeleteBreakpoint(sourceLocation));
        }

        public SourceLocation GetExactLocation(SourceLocation approximateLocation)
        {
            // Invoke with a result hands the value computed on the dispatcher thread back to the
            // caller.
            return _dispatcher.Invoke(() => DesignerDebugView.GetExactLocation(approximateLocation));
        }


        public void InsertBreakpoint(SourceLocation sourceLocation, BreakpointTypes breakpointType)
        {
            _dispatcher.Invoke(() => DesignerDebugView.InsertBreakpoint(sourceLocation, breakpointType));
        }

        public void UpdateBreakpoint(SourceLocation sourceLocation, BreakpointTypes breakpointType)
        {
            _dispatcher.Invoke(()=>DesignerDebugView.UpdateBreakpoint(sourceLocation, breakpointType));
        }


        public SourceLocation CurrentContext {
            get { return DesignerDebugView.CurrentContext; }
            set
            {
                _dispatcher.Invoke(() => DesignerDebugView.CurrentContext = value);
            }
        }

        /// <summary>
        /// Reads and writes the same CurrentContext as the property above, so setting either one
        /// changes what both return.
        /// </summary>
        public SourceLocation CurrentLocation {
            get { return DesignerDebugView.CurrentContext; }
            set
            {
                _dispatcher.Invoke(() => DesignerDebugView.CurrentContext = value);
            }
        }

        public bool IsDebugging {
            get { return DesignerDebugView.IsDebugging; }
            set { _dispatcher.Invoke(() => DesignerDebugView.IsDebugging = value); }
        }

        public bool HideSourceFileName
        {
            get
            {
                return DesignerDebugView.HideSourceFileName;
            }
            set
            {
                _dispatcher.Invoke(() => DesignerDebugView.HideSourceFileName = value);
            }
        }

        /// <summary>
        /// Unlike the other getters, this one is read on the dispatcher thread.
        /// </summary>
        public SourceLocation SelectedLocation { get { return _dispatcher.Invoke(() => DesignerDebugView.SelectedLocation); } }

        public void UpdateSourceLocations(Dictionary<object, SourceLocation> newSourceLocationMapping)
        {
            // The mapping ties designer objects to the source locations used for breakpoints and
            // the current-location highlight.
            _dispatcher.Invoke(() => DesignerDebugView.UpdateSourceLocations(newSourceLocationMapping));
        }

        [SuppressMessage("ReSharper", "InvertIf")]
        public object GetRootInstance()
        {
            // Returns the live object behind the model root, the workflow being designed; null
            // when no ModelService is published in the designer context.
            var root = _dispatcher.Invoke(() => _workflowDesigner.Context.Services.GetService<ModelService>()?.Root.GetCurrentValue());
         
            return root;
        }

        public void EnsureVisible(SourceLocation sourceLocation)
        {
            _dispatcher.Invoke(()=>DesignerDebugView.EnsureVisible(sourceLocation));

        }
    }
}
