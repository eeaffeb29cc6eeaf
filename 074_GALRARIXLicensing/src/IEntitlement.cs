using System;

namespace GALRARIX.Licensing
{
#if !NORAAILOGIN
    /// <summary>
    /// A convenient interface to interact with an entitlement.
    /// </summary>
    public interface IEntitlement : IEquatable<IEntitlement>, IComparable, IComparable<IEntitlement>
    {
        /// <summary>
        /// Gets the identification of this entitlement.
        /// </summary>
        /// <returns>An Entitlement identification.</returns>
        EntitlementIdentification GetIdentification();

        /// <summary>
        /// Gets a human readable text indicating the status of this entitlement.
        /// </summary>
        /// <returns>The human readable entitlement status.</returns>
        string GetStatus();

        /// <summary>
        /// Returns true if the entitlement's status is a warning.
        /// </summary>
        /// <returns>true if the entitlement's status is a warning. Otherwise it returns false.</returns>
        bool IsInWarningState();

        /// <summary>
        /// A human readable text describing a warning state if applicable, or an empty string if there's no warning.
        /// </summary>
        /// <returns>The human readable warning message.</returns>
        string GetWarningMessage();

        /// <summary>
        /// Return true if the feature is usable, therefore if the status is not a warning or an error.
        /// </summary>
        /// <returns>true if the feature can be used. Otherwise returns false.</returns>
        bool IsUsable();

        /// <summary>
        /// The product ID is the key attribute (PSLID).
        /// </summary>
        /// <returns>The product ID.</returns>
        int GetProductId();

        /// <summary>
        /// Gets the type of the license.
        /// </summary>
        /// <value>
        /// The type of the license.
        /// </value>
        string GetLicenseType();

        /// <summary>
        /// True if the license s a remote license, false otherwise.
        /// </summary>
        /// <returns>true if the license s a remote license, false otherwise.</returns>
        bool IsRemote();

        /// <summary>
        /// Get the server url for the remote license.
        /// </summary>
        /// <returns>The server url.</returns>
        string GetRemoteLocation();
    }
#endif
}
