using System;
using System.Collections.Generic;
using System.Linq;
using GALRARIX.CommonComponents.Logging;
using GALRARIX.Licensing;
using SoftMaxPro.ApplicationController.Licensing.Access;
using SoftMaxPro.ApplicationController.Licensing.CoreLicense;
using SoftMaxPro.ViewController;
using SoftMaxPro.ViewController.ViewModel.Licensing;

namespace SoftMaxPro.ApplicationController.Licensing
{
    /// <summary>
    /// Controls all aspects of licensing in SoftMax Pro
    /// </summary>
    internal sealed class LicenseController : ILicenseController, IDocumentLicense
    {
        #region Fields

        private readonly ILicensingCallBack _callback;

        /// <summary>
        /// The service that answers licensing questions
        /// </summary>
        private readonly ILicensing _licensingService;

        /// <summary>
        /// The service that configures the license system.
        /// </summary>
        private readonly ILicenseEngineFactory _licenseEngineFactory;
        
        private readonly ICoreLicenseController _coreLicenseController;

        private readonly LicensingLoggerInterceptor _logger;

        /// <summary>
        /// Detects licenses that are in warning state.
        /// </summary>
        private readonly LicenseWarningDetector _licenseWarningDetector;

        private readonly List<SmpLicensingMetadata> _metadata;

        /// <summary>
        /// A collection of tokens for all features that are logged in
        /// </summary>
        private readonly List<ILogonToken> _loggedInFeatureTokens = new List<ILogonToken>();

        #endregion

        #region Constructor/Destructor

        /// <summary>
        /// Standard Constructor
        /// </summary>
        public LicenseController(ILicensingCallBack callback, ILicenseEngineFactory licenseEngineFactory,
            IGxpPluginAccess gxpAccess)
        {
            if (callback == null)
            {
                throw new ArgumentNullException("callback");
            }

            if (gxpAccess == null)
            {
                throw new ArgumentNullException("gxpAccess");
            }

            if (licenseEngineFactory == null)
            {
                throw new ArgumentNullException("licenseEngineFactory");
            }

            _logger = new LicensingLoggerInterceptor(GALRARIX.CommonComponents.Logging.LoggerFactory.Logger);

            _callback = callback;
            _licenseEngineFactory = licenseEngineFactory;

            // The engine is built before metadata, the warning detector and the core controller,
            // since all three take this service.
            _licensingService = _licenseEngineFactory.Build(CoreLicenseIdentities.SmpCoreEntitlements, _logger);
            _metadata = new List<SmpLicensingMetadata>(CoreLicenseIdentities.CoreLicenseMetadata);
            _metadata.AddRange(CoreLicenseIdentities.AdditionalLicenseMetadata);

            // Any change to available entitlements reruns the add-on feature login from scratch.
            _licensingService.AvailableEntitlementsChanged += LicensingServiceOnActivatedKeysChanged;

            _licenseWarningDetector = new LicenseWarningDetector(_licensingService, _metadata);

            // The core controller receives the same _metadata list, so entitlements added later by
            // plugins are visible to it too.
            _coreLicenseController = new GxPAwareCoreLicenseController(gxpAccess, GetLicensingService(),callback , _metadata, _logger);
        }

        #endregion

        #region Methods

        /// <summary>
        /// This method is called when licensing is initially configured in the main class.  It is helper method to keep
        /// the constructor slim and easy on the eyes.
        /// </summary>
        public void Initialize()
        {
            _logger.Info("[LicenseController] Initializing License");

            // A licensing system that cannot list entitlements ends the application here, before
            // any core login is attempted.
            CheckLicensingSystemIntegrity(); //Early failure if license system has issues.

            _coreLicenseController.Initialize();

            LogIntoCoreFeature();

            // Normal path: the core feature logged in on the first try, so no callback is raised.
            if (_coreLicenseController
                .IsLogedIn()) //Main Branch if this evaluates to true, error path if this doesn't evaluate to true.
            {
                return;
            }

            // The callback gets a chance to supply a core license; login is then retried exactly
            // once and the application exits if it still fails.
            _callback.OnCoreFeatureMissing(GetLicensingService(),LicenseLog,_metadata);
            LogIntoCoreFeature();

            if (!_coreLicenseController.IsLogedIn())
            {
                _callback.ExitApplication();
            }
        }

        /// <summary>
        /// Only LicensingException is handled; any other exception from the engine propagates to
        /// the caller.
        /// </summary>
        private void CheckLicensingSystemIntegrity()
        {
            try
            {
                _licensingService.GetAvailableEntitlements();
            }
            catch (LicensingException)
            {
                _callback.OnLicensingSystemError();
                _callback.ExitApplication();
            }
        }

        public IEnumerable<SmpLicensingMetadata> GetMetadata()
        {
            return _metadata;
        }


        /// <summary>
        /// Should be called when license controller is no longer needed
        /// </summary>
        public void Disconnect()
        {
            // The service is disposed only if it implements IDisposable; event subscriptions and
            // feature tokens are left as they are.
            var disposable = _licensingService as IDisposable;

            if (disposable != null)
            {
                disposable.Dispose();
            }
        }

        /// <summary>
        /// Gets the Licensing service
        /// </summary>
        /// <returns></returns>
        public ILicensing GetLicensingService()
        {
            return _licensingService;
        }

        /// <summary>
        /// Performs checks to validate that there is nothing wrong with the license.
        /// </summary>
        public void ValidateLicenses(bool skipCheckForWarning = false)
        {
            // Warnings are always computed, even when skipCheckForWarning is true; the flag only
            // suppresses the callback.
            var anyWarnings = _licenseWarningDetector.AnyLicenseWithWarnings();

            if(!skipCheckForWarning && anyWarnings)
            {
                _callback.LicenseWarningDetected(_licensingService,_logger, GetMetadata());
            }
        }

        public ILicenseLogProvider LicenseLog
        {
            get { return _logger; }
        }


        private void LogIntoCoreFeature()
        {
            _coreLicenseController.LogIntoCore();
        }

        public string GetCurrentCoreLicenseKey()
        {
            return _coreLicenseController.GetCoreLicenseKey();
        }

        /// <summary>
        /// Performs Initial Feature Login
        /// </summary>
        /// <param name="feature">a SoftMaxPro License</param>
        /// <param name="token">A token for this feature.</param>
        /// <returns>returns true if found</returns>
        internal bool TryLogon(int feature, out ILogonToken token)
        {
            return _licensingService.TryToLogin(feature, out token);
        }

        /// <summary>
        /// Adds available entitlements
        /// </summary>
        /// <remarks>This methodology is used for plugins to Add Entitlements </remarks>
        public void AddAvailableEntitlements(IEnumerable<SmpLicensingMetadata> metadata)
        {
            // Materialises the sequence once, so it is enumerated only once for both the metadata
            // list and the engine identifications.
            var smpLicensingMetadatas = metadata as SmpLicensingMetadata[] ?? metadata.ToArray();
            _metadata.AddRange(smpLicensingMetadatas);

            // One identification per entitlement id; an entry with ids 5 and 6 yields two
            // identifications sharing that entry's display name.
            var identifications =
                smpLicensingMetadatas.SelectMany(meta => meta.EntitlementIds,
                    (meta, id) => new EntitlementIdentification(id, meta.DisplayName));

            // The engine must know the new ids before the login pass below, or those features
            // could not be logged into.
            _licenseEngineFactory.AddLicenseMetadataToEngine(identifications);

            TryLoginFeatures();
        }

        private void LicensingServiceOnActivatedKeysChanged(object sender, EventArgs eventArgs)
        {
            TryLoginFeatures();
        }

        /// <summary>
        /// Called on every entitlement change and every plugin registration, so it must be
        /// repeatable without leaving stale tokens or handlers.
        /// </summary>
        private void TryLoginFeatures()
        {
            //Step 1: Logoff from all features for a clean restart of logging in.
            foreach (var logonToken in _loggedInFeatureTokens.ToArray())
            {
                // The handler is detached before LogOff so that logging off here does not trigger
                // TokenOnLoggedOff and an immediate re-login.
                logonToken.LoggedOff -= TokenOnLoggedOff;
                logonToken.LogOff();
            }

            //Step 2: try to log into each feature one time, and observe when that feature logs off to attempt logging back in, if possible.
            var allCoreFeatureIds =
                CoreLicenseIdentities.CoreLicenseMetadata
                    .SelectMany(coreMetadata => coreMetadata.EntitlementIds).ToList();

            // Core entitlement ids are excluded because the core controller owns those logins;
            // only add-on features are handled here.
            var licensingDependant =
                _metadata.Select(metadata => metadata.EntitlementIds)
                    .SelectMany(
                        featureEntitlements =>
                            featureEntitlements.Where(featureId => !allCoreFeatureIds.Contains(featureId))).ToList();

            foreach (var feature in licensingDependant)
            {
                TryLoginFeature(feature);
            }
        }

        public bool IsFeatureLoggedIn(int featureId)
        {
            // Iterates a snapshot because logoff handlers may modify the token list during the
            // check.
            return _loggedInFeatureTokens.ToList()
                    .Any(token => token.GetEntitlement().GetIdentification().Id == featureId && token.IsLoggedIn());
        }

        /// <summary>
        /// A token that logs off is dropped and a single new login is attempted for the same
        /// feature id.
        /// </summary>
        private void TokenOnLoggedOff(object sender, EventArgs eventArgs)
        {
            var token = sender as ILogonToken;

            if (token == null)
            {
                return;
            }

            // Detaches first so the stale token can never re-enter this handler.
            token.LoggedOff -= TokenOnLoggedOff;

            _loggedInFeatureTokens.Remove(token);

            var featureId = token.GetEntitlement().GetIdentification().Id;

            TryLoginFeature(featureId);
        }

        private void TryLoginFeature(int id)
        {
            ILogonToken token;

            if (!TryLogon(id, out token))
            {
                return;
            }

            // A successful call may still return a null or not-logged-in token; such tokens are
            // not tracked.
            if (token == null || !token.IsLoggedIn())
            {
                return;
            }

            _loggedInFeatureTokens.Add(token);
            token.LoggedOff += TokenOnLoggedOff;
        }


        #endregion


        /// <summary>
        /// allows for the logging to hook into the information store.  It uses the decorator pattern to intercept
        /// logging requests, store them, reraise them and pass them on down the stream.
        /// </summary>
        private sealed class LicensingLoggerInterceptor : ISoftwareLog, ILicenseLogProvider
        {
            /// <summary>
            /// Caps the history queue, not the message text: once more than 2000 entries are held,
            /// the oldest is dropped, so at most 2001 remain.
            /// </summary>
            private const int MaxMessageLength = 2000;

            private readonly ISoftwareLog _intercept;
            private readonly Queue<LogEventArg> _logHistory;

            public LicensingLoggerInterceptor(ISoftwareLog intercept)
            {
                _intercept = intercept;
                _logHistory = new Queue<LogEventArg>();
            }

            public IEnumerable<LogEventArg> LogHistory
            {
                get { return _logHistory; }
            }
            public void Info(string logMessage)
            {
                _intercept.Info(logMessage);
                RaiseLicenseLogEvent(logMessage, false);
            }

            public void Debug(string logMessage)
            {
                _intercept.Debug(logMessage);
                RaiseLicenseLogEvent(logMessage, false);
            }

            public void Debug(string logMessage, Exception exception)
            {
                _intercept.Debug(logMessage, exception);
                RaiseLicenseLogEvent(logMessage, exception);
            }

            public void Error(string logMessage, Exception exception)
            {
                _intercept.Error(logMessage, exception);
                RaiseLicenseLogEvent(logMessage, exception);
            }

            public void Error(string logMessage)
            {
                _intercept.Error(logMessage);
                RaiseLicenseLogEvent(logMessage, true);
            }

            public void Fatal(string logMessage, Exception exception)
            {
                _intercept.Fatal(logMessage);
                RaiseLicenseLogEvent(logMessage, exception);
            }

            public void Fatal(string logMessage)
            {
                _intercept.Info(logMessage);
                RaiseLicenseLogEvent(logMessage, true);
            }

            public void Warning(string logMessage)
            {
                _intercept.Info(logMessage);
                RaiseLicenseLogEvent(logMessage, false);
            }

            public event EventHandler<LogEventArg> OnLicenseLogEvent;

            private void RaiseLicenseLogEvent(string eventLogValue, Exception ex)
            {
                // Exception overloads always mark the entry as an error and append the exception
                // text after a line break.
                RaiseLicenseLogEvent(eventLogValue + Environment.NewLine + "Exception:" + ex, true);
            }

            private void RaiseLicenseLogEvent(string eventLogValue, bool isError)
            {
                var eventArgs = new LogEventArg(eventLogValue, isError);

                // Only one entry is dequeued per call, which is enough because exactly one entry
                // is enqueued.
                if (_logHistory.Count > MaxMessageLength)
                {
                    _logHistory.Dequeue();
                }
                _logHistory.Enqueue(eventArgs);

                // History is stored even when there are no subscribers, so later listeners can
                // read past messages through LogHistory.
                if (OnLicenseLogEvent != null)
                {
                    OnLicenseLogEvent(this, eventArgs);
                }
            }
        }
    }
}
