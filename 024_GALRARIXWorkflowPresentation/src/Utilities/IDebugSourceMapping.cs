using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using System.Activities.Debugger;
using GALRARIX.Workflow.Annotations;

namespace GALRARIX.Workflow.Presentation.Utilities
{
    /// <summary>
    /// Provides GetSourceLocationMapping method which returns source code mapping.
    /// </summary>
    public interface IDebugSourceMapping
    {
        /// <summary>
        /// Gets source code mapping for the specified root activity.
        /// </summary>
        /// <param name="rootActivity">
        /// The root activity.
        /// </param>
        /// <returns>
        /// Source mapping.
        /// </returns>
        [NotNull, SuppressMessage("Microsoft.Design", "CA1062:Validate arguments of public methods", MessageId = "0", Justification = "We change type of the parameter for better convinience for user calling the method.")]
        Dictionary<object, SourceLocation> GetSourceLocationMapping([NotNull]object rootActivity);
    }
}
