using GALRARIX.Licensing;

namespace SoftMaxPro.ApplicationController.Licensing.CoreLicense
{
    /// <summary>
    /// an interface for a core license processor
    /// </summary>
    internal interface ICoreLicenseProcessor
    {
        /// <summary>
        /// Is the license processor valid
        /// </summary>
        bool IsValid();

        /// <summary>
        /// Logs into the core license
        /// </summary>
        void Login();

        /// <summary>
        /// Is the core license logged in
        /// </summary>
        bool IsLoggedIn();

        /// <summary>
        /// Gets the current license/ Entitlement
        /// </summary>
        IEntitlement GetCurrentEntitlement();
    }
}
