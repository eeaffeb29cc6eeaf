using GALRARIX.CommonComponents.ErrorHandling;

namespace SoftMaxPro.LMBPlugIn.PellalinSystems
{
    /// <summary>
    /// Serves as the base class for classes that deal with hooking and unhooking events associated
    /// with the Brionne event model. Having such a class to implement the common events in one
    /// place cleans up event hooking/unhooking logic.
    /// </summary>
    abstract class EventClassDisposable : ErrorHandlingImplDisposable
    {
        /// <summary>
        /// Call this method to hook the events of this object to their delegates.
        /// </summary>
        protected abstract void HookEvents();
    }
}
