using System;
using System.Collections.Generic;

namespace GALRARIX.Licensing
{
#if !NORAAILOGIN
    /// <summary>
    /// Represents a group of entitlements that are provided by a server or an offline activation.
    /// </summary>
    public interface IEntitlementSource
    {
        /// <summary>
        /// Gets the name of the source.
        /// </summary>
        /// <returns>The source's name.</returns>
        string GetSourceName();

        /// <summary>
        /// Gets the time at which the source has been activated, or null if there's no activation date.
        /// </summary>
        /// <returns>The time at which the source has been activated.</returns>
        DateTime? GetActivatedDate();

        /// <summary>
        /// Gets the list of entitlements available in this source.
        /// </summary>
        /// <returns>A list of entitlements.</returns>
        IEnumerable<IEntitlement> GetEntitlements();
    }
#endif
}
