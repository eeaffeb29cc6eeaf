using System.Collections.Generic;
using GALRARIX.Licensing;

namespace GALRARIX.Licensing
{
#if !NORAAILOGIN
    /// <summary>
    /// Allows to activate product keys.
    /// </summary>
    public interface ILicenseActivator
    {
        /// <summary>
        /// Activates the specified product key.
        /// </summary>
        /// <param name="productKey">The product key.</param>
        /// <returns>A list of entitlements found in the product key.</returns>
        IEnumerable<IEntitlement> Activate(string productKey);

        /// <summary>
        /// Offline activates the specified product key, using the specified code issued by the licensing server.
        /// </summary>
        /// <param name="productKey">Product key to activate.</param>
        /// <param name="activationString">The activation string, issued by the server.</param>
        /// <returns>A list of entitlements found in the product key.</returns>
        IEnumerable<IEntitlement> ActivateOffline(string productKey, string activationString);

        /// <summary>
        /// Gets the fingerprint of the local computer.
        /// </summary>
        /// <returns>The fingerprint.</returns>
        string GetFingerprint();
    }
#endif
}
