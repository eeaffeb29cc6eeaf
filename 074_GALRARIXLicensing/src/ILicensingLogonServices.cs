using System;
using System.Collections.Generic;

namespace GALRARIX.Licensing
{
#if !NORAAILOGIN
    /// <summary>
    /// An interface to manage logon to a set of entitlements.
    /// </summary>
    public interface ILicensingLogonServices
    {
        /// <summary>
        /// Notifies that an entitlement was logged in.
        /// </summary>
        event EventHandler<EntitlementStatusEventArgs> LoggedOn;

        /// <summary>
        /// Notifies that an entitlement has been logged off.
        /// </summary>
        event EventHandler<EntitlementStatusEventArgs> LoggedOff;

        /// <summary>
        /// Notifies that a log on has failed.
        /// </summary>
        event EventHandler<LogonFailedEventArgs> LogonFailed;

        /// <summary>
        /// Gets the list of entitlements for which a logging failure has been detected.
        /// </summary>
        /// <returns>The list of log in break downs.</returns>
        IEnumerable<LogonIssue> GetLogonFailures();

        /// <summary>
        /// Attempts to login to the entitlement by its identifier.
        /// </summary>
        /// <param name="entitlementId">The entitlement identifier.</param>
        /// <param name="token">The token struct populated.</param>
        /// <returns>Indicating whether the login succeeds.</returns>
        bool TryToLogin(int entitlementId, out ILogonToken token);

        /// <summary>
        /// Logs in with the specified entitlement ID.
        /// </summary>
        /// <param name="entitlementId">The entitlement id.</param>
        /// <returns>The logon token.</returns>
        /// <exception cref="GALRARIX.Licensing.LicensingException">Thrown if the log on service did not succeed to log on.</exception>
        ILogonToken Login(int entitlementId);

        /// <summary>
        /// Gets all the logon tokens that are currently valid.
        /// </summary>
        /// <returns>A list of logon tokens.</returns>
        IEnumerable<ILogonToken> GetLoggedOnTokens();
    }
#endif
}
