using System.Collections.Generic;
using System.Activities.Debugger;
using System.Activities.Presentation.Debug;

namespace GALRARIX.Workflow.Presentation.Utilities
{
    /// <summary>
    /// Provides UpdateSourceLocations method allowing to update source code mapping.
    /// </summary>
    public interface IDebuggerViewService : IDesignerDebugView
    {
        /// <summary>
        /// Updates source code mapping.
        /// </summary>
        /// <param name="newSourceLocationMapping">
        /// New mapping.
        /// </param>
        void UpdateSourceLocations(Dictionary<object, SourceLocation> newSourceLocationMapping);

        /// <summary>
        /// Gets the instance of the root exact instance.
        /// </summary>
        object GetRootInstance();
    }
}
