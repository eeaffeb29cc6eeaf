using System;
using Aladdin.HASP;

namespace GALRARIX.Licensing.Hasp.Utilities
{
    /// <summary>
    /// Wrapper around a Hasp instance
    /// </summary>
    internal class HaspInstanceWrapper : IHaspInstanceWrapper
    {
        #region Setup/Teardown

        /// <summary>
        /// Initializes a new instance of the <see cref="HaspInstanceWrapper"/> class.
        /// </summary>
        /// <param name="entitlementId">
        /// Id of entitlement for which underlying Hasp instance should be created.
        /// </param>
        public HaspInstanceWrapper(int entitlementId)
        {
            // The instance is bound to a single feature; login then checks that feature only.
            HaspFeature featureId = HaspFeature.FromFeature(entitlementId);
            _instance = new Aladdin.HASP.Hasp(featureId);
        }

        #endregion

        #region IHaspInstanceWrapper Members

        /// <summary>
        /// Logs in to the Hasp instance.
        /// </summary>
        /// <param name="vendorCode">Vendor code for which login should be performed.</param>
        /// <param name="productId">Id of product in which to login for.</param>
        /// <returns>Hasp status of the login.</returns>
        public HaspStatus Login(string vendorCode, int productId)
        {
            // Single quotes within the scope XML keep string.Format placeholders simple; no braces
            // other than {0} may be added.
            const string Scope = "<?xml version='1.0' encoding='UTF-8' ?>"
                                 + "<haspscope>"
                                 + "   <product id='{0}'/>"
                                 + "</haspscope>";
            HaspStatus status = _instance.Login(vendorCode, string.Format(Scope, productId));

            // Only a successful login marks the wrapper as logged in; a failed one leaves any
            // earlier state as it was.
            if (status == HaspStatus.StatusOk)
            {
                _isLoggedIn = true;
            }

            return status;
        }

        /// <summary>
        /// Logs in to the Hasp instance.
        /// </summary>
        /// <param name="vendorCode">Vendor code for which login should be performed.</param>
        /// <returns>Hasp status of the login.</returns>
        public HaspStatus Login(string vendorCode)
        {
            HaspStatus status = _instance.Login(vendorCode);

            if (status == HaspStatus.StatusOk)
            {
                _isLoggedIn = true;
            }

            return status;
        }

        /// <summary>
        /// Logs out of the Hasp instance.
        /// </summary>
        /// <returns>Hasp status of the logout.</returns>
        public HaspStatus Logout()
        {
            // The flag is cleared before the call, so the wrapper counts as logged out even if
            // Logout returns an error.
            _isLoggedIn = false;

            return _instance.Logout();
        }

        /// <summary>
        /// Gets session information after logging in to the Hasp instance.
        /// </summary>
        /// <param name="sessionInfo">XML to describe what information is being requested.</param>
        /// <param name="info">Information being requested.</param>
        /// <returns>Hasp status of getting session information.</returns>
        public HaspStatus GetSessionInfo(string sessionInfo, out string info)
        {
            // Initialised because the underlying call takes it by ref; it stays empty if the call
            // fails.
            info = string.Empty;
            return _instance.GetSessionInfo(sessionInfo, ref info);
        }

        /// <summary>
        /// Gets a value indicating whether or not the Hasp instance is logged in.
        /// </summary>
        public bool IsLoggedIn
        {
            get
            {
                // This is the wrapper's own flag and is not queried from the key, so an unplugged
                // key still reads as logged in until Logout.
                return _isLoggedIn;
            }
        }
        #endregion

        #region IDisposable Members

        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        public void Dispose()
        {
            if (_disposed)
            {
                return;
            }
            
            // Unlike IsLoggedIn, this asks the underlying instance, so a session left open is
            // logged out before disposal.
            if (_instance.IsLoggedIn())
            {
                _instance.Logout();
            }
            
            _instance.Dispose();
            _disposed = true;
        }
        #endregion

        #region Fields

        private bool _isLoggedIn;
        private readonly Aladdin.HASP.Hasp _instance;
        private bool _disposed;

        #endregion
    }
}
