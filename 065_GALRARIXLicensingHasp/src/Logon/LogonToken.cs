namespace GALRARIX.Licensing.Hasp.Logon
{
    using System;
    using Aladdin.HASP;
    using GALRARIX.Licensing;
    using GALRARIX.Licensing.Hasp.Properties;
    using GALRARIX.Licensing.Hasp.Utilities;

    /// <summary>
    /// Wrapper around a logon Hasp token
    /// </summary>
    internal sealed class LogonToken : ILogonToken, IDisposable
    {
        /// <summary>
        /// Passed to every Login call on the Hasp instance; the same literal is kept separately in
        /// EntitlementProvider.
        /// </summary>
        private const string VendorCode = "VENDOR_CODE_PLACEHOLDER";

        private readonly object _syncKey = new object();

        private readonly int _entitlementId;
        private readonly IStaticHaspWrapper _staticHaspWrapper;
        private readonly IEntitlementProvider _entitlementProvider;
        private readonly GALRARIX.CommonComponents.Logging.ISoftwareLog _logger;

        /// <summary>
        /// Null means log in without a product scope; after the first login it holds the product
        /// read from the entitlement, so any later re-login is scoped to that product.
        /// </summary>
        private int? _productId;

        private bool _disposed;

        /// <summary>
        /// Initializes a new instance of the <see cref="LogonToken"/> class.
        /// </summary>
        /// <param name="entitlementId">
        /// The entitlement ID.
        /// </param>
        /// <param name="staticHaspWrapper">
        /// The static wrapper for Hasp instance.
        /// </param>
        /// <param name="entitlementProvider">
        /// The entitlement provider.
        /// </param>
        /// <param name="productId">
        /// Product id (where applicable).
        /// </param>
        /// <param name="logger">Optional <see cref="CommonComponents.Logging.ISoftwareLog"/>
        /// to use for logging
        /// </param>
        public LogonToken(int entitlementId, IStaticHaspWrapper staticHaspWrapper, IEntitlementProvider entitlementProvider, int? productId = null, GALRARIX.CommonComponents.Logging.ISoftwareLog logger = null)
        {
            if (staticHaspWrapper == null)
            {
                throw new ArgumentNullException("staticHaspWrapper");
            }

            if (entitlementProvider == null)
            {
                throw new ArgumentNullException("entitlementProvider");
            }

            _entitlementId = entitlementId;
            _staticHaspWrapper = staticHaspWrapper;
            _entitlementProvider = entitlementProvider;
            _productId = productId;

            _logger = logger ?? new NullLogger();
            _logger.Info(string.Format("[License-Token] Created {0} ", this));
        }

        /// <summary>
        /// This event is fired when the current entitlement has logged off.
        /// </summary>
        public event EventHandler LoggedOff;

        /// <summary>
        /// Logs in to an entitlement for later query.
        /// </summary>
        public void Login()
        {
            // Login is a no-op while logged in, so calling it twice never creates a second Hasp
            // instance.
            if (IsLoggedIn())
            {
                return;
            }

            // Logon
            _logger.Info(string.Format("[License-Token] Logging in {0} ", this));
            // A fresh wrapper is built on each login; the previous one, if any, is replaced
            // without being disposed here.
            InstanceWrapper = _staticHaspWrapper.FromEntitlement(_entitlementId);

            var status = _productId.HasValue
                             ? InstanceWrapper.Login(VendorCode, _productId.Value)
                             : InstanceWrapper.Login(VendorCode);

            // Throws HaspLicensingException on any non-OK status, before the entitlement or
            // product id are touched.
            status.Validate();
            _entitlement = _entitlementProvider.GetEntitlementFromLoggedInSession(InstanceWrapper);
            // Pins the product id so automatic re-logons reach the same product even when none was
            // given to the constructor.
            _productId = _entitlement.GetProductId();

            _logger.Info(string.Format("[License-Token] Logged in {0} from {1}", this, _entitlement.GetRemoteLocation()));
        }

        /// <summary>
        /// Determines if the token is in the logged in state.
        /// </summary>
        /// <returns>true if token is logged in, otherwise false</returns>
        public bool IsLoggedIn()
        {
            return InstanceWrapper != null && InstanceWrapper.IsLoggedIn;
        }

        /// <summary>
        /// Returns the last known entitlement from the hasp token. 
        /// </summary>
        /// <remarks>Returned value is based off of the last logon.  If field has never logged on then this value will be null</remarks>
        /// <returns>The last known licensed entitlement.</returns>
        public IEntitlement GetEntitlement()
        {
            // Serialises refreshes, so a re-login triggered by a broken session cannot run twice
            // at once.
            lock (_syncKey)
            {
                // When logged off or disposed, the cached entitlement from the last successful
                // query is returned, or null if login never succeeded.
                if (!IsLoggedIn() || _disposed)
                {
                    return _entitlement;
                }

                try
                {
                    _entitlement = _entitlementProvider.GetEntitlementFromLoggedInSession(InstanceWrapper);
                }
                catch (HaspLicensingException x)
                {
                    _logger.Error(string.Format("[License-Token] GetEntitlement error code: {1} for token {0} ", this, x.Status), x);
                    switch (x.Status)
                    {
                        // A broken session may be recoverable, so the token logs out and tries one
                        // automatic re-login; LoggedOff fires only if that fails.
                        case HaspStatus.BrokenSession:
                            // Failed logins that are auto log ins can fail with every communication
                            InstanceWrapper.Logout();
                            if (!AttemptToLogIn())
                            {
                                OnLoggedOff();
                            }

                            break;

                        // Communication errors are treated as final: no re-login is tried, and
                        // listeners are told the token is logged off.
                        case HaspStatus.LocalCommErr:
                        case HaspStatus.RemoteCommErr:
                            // The key has been unplugged or tampered with
                            InstanceWrapper.Logout();
                            OnLoggedOff();
                            break;

                        default:
                            // Any other status reaches the caller with the cached entitlement left
                            // unchanged.
                            throw;
                    }
                }
            }

            return _entitlement;
        }

        /// <summary>
        /// Returns false straight away when AutoLogon is off; other exception types raised by Login
        /// propagate to the caller.
        /// </summary>
        private bool AttemptToLogIn()
        {
            if (!AutoLogon)
            {
                return false;
            }

            _logger.Info(string.Format("[License-Token] Attempting to auto re-logon.  {0}.", this));
            try
            {
                Login();
                if (IsLoggedIn())
                {
                    _logger.Info(string.Format("[License-Token] Auto re-logon successful.  {0}.", this));
                    return true;
                }
            }
            catch (LicensingException x)
            {
                _logger.Error(string.Format("[License-Token] Attempting to auto re-logon failed.  {0}", this), x);
            }

            return false;
        }

        /// <summary>
        /// Gets the Hasp instance.
        /// </summary>
        internal IHaspInstanceWrapper InstanceWrapper { get; private set; }

        /// <summary>
        /// Indicates that manager should automatically logon if somehow it has logged off.
        /// (Such as the key being unplugged and plugged back in again)
        /// </summary>
        public bool AutoLogon { get; set; }

        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        public void Dispose()
        {
            // A token that never logged in has nothing to release, and a second call does nothing.
            if (_disposed || InstanceWrapper == null)
            {
                return;
            }

            _logger.Info(string.Format("[License-Token] Disposing {0} ", this));
            InstanceWrapper.Dispose();
            _disposed = true;
        }

        /// <summary>
        /// Destructor for this type
        /// </summary>
        ~LogonToken()
        {
            // The finalizer runs the same Dispose, so it may touch the Hasp instance and logger on
            // the finalizer thread.
            Dispose();
        }

        /// <summary>
        /// Even though this isn't used in currently on 64 bit, it will be useful
        /// for debugging in past, and possibly future builds.
        /// </summary>
        /// <returns>String representation of the current token</returns>
        public override string ToString()
        {
            // Reads the cached entitlement only, so it never queries the key.
            return string.Format("Token {{entitlement: {0}, IsLoggedIn:{1}}}", _entitlement ?? (object) "Unknown", IsLoggedIn());
        }

        private void OnLoggedOff()
        {
            // Copying the delegate first keeps a concurrent unsubscribe from leaving a null
            // handler between check and call.
            var handler = LoggedOff;
            if (handler != null)
            {
                handler(this, EventArgs.Empty);
            }
        }

        /// <summary>
        /// Logs out the current entitlement.
        /// </summary>
        public void LogOff()
        {
            _logger.Info(string.Format("[License-Token] Logging off {0} ", this));
            if (InstanceWrapper == null || !IsLoggedIn())
            {
                return;
            }

            var status = InstanceWrapper.Logout();

            // Communication failures are only logged so the instance is still disposed and
            // LoggedOff still raised; any other non-OK status throws before disposal.
            switch (status)
            {
                // We can't communicate with our key anymore, but we want to release it.
                case HaspStatus.LocalCommErr:
                case HaspStatus.BrokenSession:
                case HaspStatus.RemoteCommErr:
                    _logger.Info(string.Format("[License-Token] LogOff reporting communication error for {0}.  ErrorMsg: {1}", this, status));
                    break;
                default:
                    status.Validate();
                    break;
            }

            // After this the token stays disposed, and later GetEntitlement calls return only the
            // cached value.
            Dispose();

            _logger.Info(string.Format("[License-Token] Logged off {0}", this));

            OnLoggedOff();
        }

        /// <summary>
        /// Cached information about the current entitlement.
        /// </summary>
        private IEntitlement _entitlement;
    }
}
