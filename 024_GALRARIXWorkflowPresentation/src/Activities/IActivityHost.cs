using System.Activities;
using System.Collections.ObjectModel;

namespace GALRARIX.Workflow.Presentation.Activities
{
    /// <summary>
    /// Hosts a collection of child activities.
    /// </summary>
    public interface IActivityHost
    {
        /// <summary>
        /// Gets the collection of child activities.
        /// </summary>
        Collection<Activity> Activities { get; }
    }
}
