using System;

namespace GALRARIX.Licensing
{
#if !NORAAILOGIN
    /// <summary>
    /// Event arguments for events dealing with entitlement status.
    /// </summary>
    public class EntitlementStatusEventArgs : EventArgs
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="EntitlementStatusEventArgs"/> class.
        /// </summary>
        /// <param name="entitlement">The entitlement that this event is about.</param>
        public EntitlementStatusEventArgs(IEntitlement entitlement)
        {
            Entitlement = entitlement;
        }

        /// <summary>
        /// Gets the entitlement that this event is about.
        /// </summary>
        /// <value>
        /// The entitlement.
        /// </value>
        public IEntitlement Entitlement { get; private set; }
    }
#endif
}
