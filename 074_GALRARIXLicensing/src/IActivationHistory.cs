using System;
using System.Collections.Generic;

namespace GALRARIX.Licensing
{
#if !NORAAILOGIN
    /// <summary>
    /// Represents the history of license activations for offline computers..
    /// </summary>
    public interface IActivationHistory
    {
        /// <summary>
        /// Occurs when the set of available licenses has been changed.
        /// </summary>
        event EventHandler AvailableEntitlementsChanged;

        /// <summary>
        /// Gets the available entitlements sources.
        /// </summary>
        /// <returns>A list of entitlement source.</returns>
        IEnumerable<IEntitlementSource> GetAvailableEntitlements();

        /// <summary>
        /// Gets all the entitlements including the ones depleted and expired in the sources.
        /// </summary>
        /// <returns>A list of entitlements.</returns>
        IEnumerable<EntitlementIdentification> GetAllEntitlements();
    }
#endif
}
