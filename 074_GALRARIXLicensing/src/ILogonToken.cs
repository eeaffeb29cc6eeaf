using System;

namespace GALRARIX.Licensing
{
#if !NORAAILOGIN
    /// <summary>
    /// Represents a logon token that indicates that an entitlement is currently logged in.
    /// </summary>
    public interface ILogonToken
    {
        /// <summary>
        /// Occurs when the time at which the token becomes too old, therefore there's a risk that the logout has happened and that the entitlement may not be used anymore.
        /// </summary>
        event EventHandler LoggedOff;

        /// <summary>
        /// Returns true if the token is still valid, false otherwise.
        /// </summary>
        /// <returns>true if the token is still valid, false otherwise.</returns>
        bool IsLoggedIn();

        /// <summary>
        /// Gets the entitlement that this token is logged in for.
        /// </summary>
        /// <returns>An entitlement.</returns>
        IEntitlement GetEntitlement();

        /// <summary>
        /// Disposes of the token and disables the entitlement it's issued for.
        /// </summary>
        void LogOff();
    }
#endif
}
