/*
 * Drives licensing through a static Hasp wrapper. It checks logon requests against a list of known
 * entitlement identifications, keeps the logged-on tokens and the latest logon failure per
 * entitlement, and raises events as these change. Online and offline activation both run through
 * one snapshot-and-compare step: it pauses the status poller, diffs the entitlements before and
 * after, updates the key history and returns only what was added. Available entitlements combine
 * the key history's sources for local entitlements with a single source grouping the remote ones.
 * After Dispose, activation and logon throw.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using GALRARIX.CommonComponents.Logging;
using GALRARIX.Licensing.Hasp.ActivationHistory;
using GALRARIX.Licensing.Hasp.Activation;
using GALRARIX.Licensing.Hasp.Logon;
using GALRARIX.Licensing.Hasp.Properties;
using GALRARIX.Licensing.Hasp.Utilities;

namespace GALRARIX.Licensing.Hasp
{
    /// <summary>
    /// Implementation of licensing using Hasp.net
    ///  https://www.safenet-inc.com/resource/hasp-net-api-guide-for-windows/
    /// </summary>
    public sealed class HaspLicensing : ILicensing, ILicensingLogonServices, IActivationHistory, ILicenseActivator
    {
        /// <summary>
        /// Kept so the polling frequency and the token auto-recovery flag can be read after
        /// construction.
        /// </summary>
        private readonly HaspLicenseCreateMetadata _createMetadata;
        /// <summary>
        /// Holds the tokens from successful Login calls; a token leaves this list when it raises
        /// LoggedOff or on Dispose.
        /// </summary>
        private readonly List<LogonToken> _tokens;
        private bool _disposed;
        private readonly IKeyHistory _keyHistoryService;
        /// <summary>
        /// Login accepts only ids found in this list.
        /// </summary>
        private readonly List<EntitlementIdentification> _entitlementIdentifications;
        private ISoftwareLog _logger;
        private readonly IStatusPoller _poller;
        /// <summary>
        /// Holds at most one issue per entitlement id, because each new failure first removes the
        /// previous one for that id.
        /// </summary>
        private readonly List<LogonIssue> _logonFailures;
        private readonly IStaticHaspWrapper _staticHaspWrapper;

        /// <inheritdoc />
        public event EventHandler<EntitlementStatusEventArgs> LoggedOn;

        /// <inheritdoc />
        public event EventHandler<EntitlementStatusEventArgs> LoggedOff;

        /// <inheritdoc />
        public event EventHandler<LogonFailedEventArgs> LogonFailed;

        /// <inheritdoc />
        public event EventHandler AvailableEntitlementsChanged;

        /// <summary>
        /// Initializes a new instance of the <see cref="HaspLicensing"/> class.
        /// </summary>
        public HaspLicensing()
            : this(new HaspLicenseCreateMetadata(null, null))
        {
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="HaspLicensing"/> class.
        /// </summary>
        public HaspLicensing(HaspLicenseCreateMetadata createMetadata)
        {
            if (createMetadata == null)
            {
                throw new ArgumentNullException("createMetadata");
            }

            _createMetadata = createMetadata;
            _logonFailures = new List<LogonIssue>();
            _keyHistoryService = createMetadata.KeyHistoryService;
            _staticHaspWrapper = createMetadata.StaticHasp;
            _logger = createMetadata.Logger;
            _tokens = new List<LogonToken>();
            _entitlementIdentifications = createMetadata.InitialEntitlementIdentifications;
            _poller = createMetadata.StatusPoller;
            // Polling starts with this instance passed in, and ObserveActivation stops and
            // restarts it around each activation.
            _poller.StartPolling(createMetadata.StatusPollerFrequencyMs, this);
            EntitlementProvider = createMetadata.EntitlementProvider;

            // Online activation, offline activation and the machine fingerprint all go through
            // this activator; its request factory is built from the configured activation server
            // address and port.
            Activator = new KeyActivator
            (
                _staticHaspWrapper,
                new ActivationCommunication
                (
                    new HaspWebActivationRequestFactory
                    (
                        createMetadata.ActivationServerUrl,
                        createMetadata.ActivationServerPort
                    )
                )
            );
        }

        /// <inheritdoc />
        public IEnumerable<IEntitlement> Activate(string productKey)
        {
            if (string.IsNullOrEmpty(productKey))
            {
                throw new ArgumentNullException("productKey");
            }
            if (_disposed)
            {
                throw new LicensingException("Licensing service disposed!");
            }

            _logger.Info("[License] Activating online started");
            // The key goes both to the activator and to ObserveActivation, which records it in the
            // key history when entitlements are added.
            IEnumerable<IEntitlement> result = ObserveActivation(productKey, () => Activator.Activate(productKey));
            _logger.Info("[License] Activating online finished");

            return result;
        }

        /// <inheritdoc />
        public IEnumerable<IEntitlement> ActivateOffline(string productKey, string activationString)
        {
            if (_disposed)
            {
                throw new LicensingException("Licensing service disposed!");
            }

            if (string.IsNullOrEmpty(productKey))
            {
                throw new ArgumentNullException("productKey");
            }

            if (string.IsNullOrEmpty(activationString))
            {
                throw new ArgumentNullException("activationString");
            }

            _logger.Info("[License] Offline activation started");
            // Only the activation string reaches the activator; the product key is used for the
            // key history entry.
            IEnumerable<IEntitlement> result = ObserveActivation(productKey, () => Activator.ActivateOffline(activationString));
            _logger.Info("[License] Offline activation finished");

            return result;
        }

        /// <inheritdoc />
        public string GetFingerprint()
        {
            return Activator.GetMachineFingerprint();
        }

        /// <inheritdoc />
        public IEnumerable<LogonIssue> GetLogonFailures()
        {
            // Returns a copy, so callers can enumerate it while failures are added or removed.
            return _logonFailures.ToList();
        }

        /// <inheritdoc />
        public bool TryToLogin(int entitlementId, out ILogonToken token)
        {
            // Only LicensingException becomes a false result; any other exception from Login still
            // propagates.
            try
            {
                token = Login(entitlementId);
                return true;
            }
            catch (LicensingException)
            {
                token = null;
                return false;
            }
        }

        /// <inheritdoc />
        public ILogonToken Login(int entitlementId)
        {
            if (_disposed)
            {
                throw new LicensingException("Licensing service disposed!");
            }

            _logger.Info("[License] Attempting to log into Entitlement " + entitlementId);
            
            // All over an empty list is true, so with no identifications registered every id is
            // refused; the failure is recorded and raised before the throw.
            bool badEntitlement = _entitlementIdentifications.All((entitlement) => entitlement.Id != entitlementId);
            if (badEntitlement)
            {
                string errorMessage = Resources.Login_UnableToLogin_BecauseEntitlementIsNotListedAsValid;
                OnLogonFailed(entitlementId, errorMessage );
                throw new LicensingException(errorMessage);
            }

            try
            {
                // A null product id is passed here, unlike the trial tokens used after activation,
                // and the token takes whatever logger the Logger property currently holds.
                var token = new LogonToken(entitlementId, _staticHaspWrapper, EntitlementProvider, null, Logger)
                {
                    AutoLogon = _createMetadata.TokensAutomaticallyRecoverLogin
                };
                // The LoggedOff handler is attached and the token stored only after Login
                // succeeds, so a failed attempt leaves nothing in _tokens.
                token.Login();
                token.LoggedOff += MyTokenLoggedOff;

                _tokens.Add(token);

                // Raising LoggedOn also clears any earlier logon failure recorded for this id.
                OnEntitlementLoggedOn(token.GetEntitlement());
                return token;
            }
            catch (LicensingException e)
            {
                // Only LicensingException is recorded as a logon failure before the rethrow; other
                // exceptions pass through with nothing recorded.
                OnLogonFailed(entitlementId, e.Message, e);
                throw;
            }
        }

        /// <inheritdoc />
        public IEnumerable<ILogonToken> GetLoggedOnTokens()
        {
            return _tokens.ToList();
        }

        /// <inheritdoc />
        public IEnumerable<EntitlementIdentification> GetAllEntitlements()
        {
            // Also used by OnLogonFailed to look up the name for a failed id.
            return _entitlementIdentifications.ToList();
        }

        /// <inheritdoc />
        public void AddEntitlementIdentification(EntitlementIdentification entitlement)
        {
            if (entitlement == null)
            {
                throw new ArgumentNullException("entitlement");
            }

            // A duplicate, judged by the identification type's own equality, is ignored silently,
            // and adding raises no AvailableEntitlementsChanged event.
            if (_entitlementIdentifications.Contains(entitlement))
            {
                return;
            }

            _logger.Info("[License] Entitlement Id:" +entitlement.Id + " Name:"+ entitlement.Name+ " added to available pool.");
            _entitlementIdentifications.Add(entitlement);
        }

        /// <inheritdoc />
        public IEnumerable<IEntitlementSource> GetAvailableEntitlements()
        {
            var entitlements = EntitlementProvider.GetAllEntitlement(_staticHaspWrapper, true).ToList();

            // Local entitlements go to the key history, which returns the sources for them; remote
            // ones are handled below.
            var localEntitlements = entitlements.Where(entitlement => !entitlement.IsRemote()).ToList();
            var result = _keyHistoryService.GetActivatedKeys(localEntitlements).ToList();
            var remoteResults = entitlements.Where(entitlement => entitlement.IsRemote());
            // A remote source is added as one extra item at the end, and only when at least one
            // remote entitlement exists; for example, three local and two remote entitlements give
            // the history's sources plus one remote source holding both.
            if (entitlements.Any(entitlement => entitlement.IsRemote()))
            {
                result.Add(new RemoteEntitlementSource(remoteResults.Where(entitlement => entitlement.IsRemote())));
            }

            return result;
        }

        /// <summary>
        /// Both are internal and settable, so code inside the assembly can replace the provider or
        /// the activator after construction.
        /// </summary>
        internal IEntitlementProvider EntitlementProvider { get; set; }
        internal IKeyActivator Activator { get; set; }

        /// <inheritdoc />
        public ISoftwareLog Logger
        {
            get
            {
                return _logger;
            }
            set
            {
                // A null value is replaced with a NullLogger, so later calls through _logger still
                // have a target.
                _logger = value ?? new NullLogger();
            }
        }

        /// <inheritdoc />
        public void Dispose()
        {
            // Repeated calls return here, so the poller is stopped and the tokens released only
            // once.
            if (_disposed)
            {
                return;
            }

            _disposed = true;

            _logger.Info("[License] Disposing of licensing engine");
            _poller.StopPolling();

            // The list is copied and cleared before the loop, so MyTokenLoggedOff, which removes
            // from _tokens, cannot change the collection being iterated.
            var safeTokensCopy = _tokens.ToList();
            _tokens.Clear();

            foreach (var token in safeTokensCopy)
            {
                // LoggedOff is raised here only for tokens still logged in; every token is
                // disposed either way.
                if (token.IsLoggedIn())
                {
                    token.InstanceWrapper.Logout();
                    OnEntitlementLoggedOff(token.GetEntitlement());
                }
                token.Dispose();
            }
            _logger.Info("[License] Disposing done");

        }

        /// <summary>
        /// Returns the entitlements the activation added, judged by Entitlement equality
        /// (identification, product id and license type). Polling is paused for the whole step and
        /// restarted in the finally block even when the activation throws; that exception still
        /// reaches the caller.
        /// </summary>
        private IEnumerable<IEntitlement> ObserveActivation(string key, Action activationAction)
        {
            try
            {
                _logger.Info("[License] Activating key");

                _poller.StopPolling();
                // Load reference so we can refresh it with the new entitlements available
                GetAvailableEntitlements();
                // Snapshot taken before the activation; the same provider call after it gives the
                // list to compare.
                var oldEntitlements = EntitlementProvider.GetAllEntitlement(_staticHaspWrapper, false).ToList();

                activationAction();

                List<Entitlement> currentEntitlements = EntitlementProvider.GetAllEntitlement(_staticHaspWrapper, false).ToList();

                // If the entitlements are the same after an activation, it has failed silently 
                if (currentEntitlements.SequenceEqual(oldEntitlements))
                {
                    // Reached only when both lists match element by element in the same order; no
                    // history changes and no events are raised.
                    _logger.Warning("[License] Activation has produced no difference");
                    return new List<IEntitlement>();
                }

                // Example: old {A, B} and new {B, C} give added {C} and removed {A}; the removal
                // is handled first, then C gets a trial logon and is recorded under the key, then
                // one AvailableEntitlementsChanged is raised. If the lists differ only in order,
                // both results are empty and nothing is raised.
                List<Entitlement> result = currentEntitlements.Except(oldEntitlements).ToList();
                List<Entitlement> removedEntitlements = oldEntitlements.Except(currentEntitlements).ToList();

                if (removedEntitlements.Count > 0)
                {
                    OnActivationRemovedEntitlements(removedEntitlements);
                }

                if (result.Count > 0)
                {
                    OnActivationAddedNewEntitlements(key, result);
                }

                if (result.Count > 0 || removedEntitlements.Count > 0)
                {
                    OnActivatedKeysChanged();
                }

                return result;
              
            }
            finally
            {
                _poller.StartPolling(_createMetadata.StatusPollerFrequencyMs, this);
            }
        }

        private void OnActivationRemovedEntitlements(List<Entitlement> removedEntitlements)
        {
            _logger.Info("[License] Activation has removed entitlements " +
                         String.Join(", ", removedEntitlements));
            // Clears any recorded logon failure for each removed id before the key history drops
            // those entitlements.
            Array.ForEach(removedEntitlements.ToArray(), (Entitlement e) => RemoveLogonFailure(e.GetIdentification().Id));
            
            _keyHistoryService.RemoveEntitlements(removedEntitlements);
        }

        private void OnActivationAddedNewEntitlements(string key, List<Entitlement> result)
        {
            _logger.Info("[License] Activation has added new entitlements " + String.Join(", ", result.Select(entitlement => string.Format("{{{0}}}", entitlement))));
            _logger.Info("[License] Activation will attempt to log into each new entitlement");
            // Each new entitlement gets a throwaway token carrying its product id that logs in and
            // straight off again; a failure here is only logged, not added to the logon failures
            // or raised as LogonFailed, and the using block disposes the token either way.
            foreach (Entitlement entitlement in result)
            {
                RemoveLogonFailure(entitlement.GetIdentification().Id);
                using (LogonToken instance = new LogonToken(entitlement.GetIdentification().Id, _staticHaspWrapper, 
                                                            EntitlementProvider, entitlement.GetProductId(), _logger))
                {
                    try
                    {
                        instance.Login();
                        instance.LogOff();
                    }
                    catch (LicensingException ex)
                    {
                        _logger.Info("[License] Activation logon failed for:" + entitlement + " error:" + ex);
                    }
                }
            }

            _logger.Info("[License] Activation Succeeded, recording history");
            // The key is recorded with every added entitlement, including those whose trial logon
            // failed.
            _keyHistoryService.AddNewKey(key, result);
        }

        private void MyTokenLoggedOff(object sender, EventArgs eventArgs)
        {
            // Detaching first and then removing from _tokens keeps a token from being reported or
            // held after it logs off.
            LogonToken token = sender as LogonToken;
            token.LoggedOff -= MyTokenLoggedOff;
            _tokens.Remove(token);
            OnEntitlementLoggedOff(token.GetEntitlement());
        }

        #region Event Raisers
        private void OnEntitlementLoggedOn(IEntitlement entitlement)
        {
            RemoveLogonFailure(entitlement.GetIdentification().Id);
            // Copying the delegate into a local means a subscriber leaving between the null check
            // and the call cannot cause a null invocation; the other raisers use the same pattern.
            var handler = LoggedOn;
            if (handler != null)
            {
                handler(this, new EntitlementStatusEventArgs(entitlement));
            }
        }

        private void OnEntitlementLoggedOff(IEntitlement entitlement)
        {
            var handler = LoggedOff;
            if (handler != null)
            {
                handler(this, new EntitlementStatusEventArgs(entitlement));
            }
        }

        private void OnActivatedKeysChanged()
        {
            var handler = AvailableEntitlementsChanged;
            if (handler != null)
            {
                handler(this, EventArgs.Empty);
            }
        }

        private void OnLogonFailed(int entitlementId, string errorMessage, Exception exception = null)
        {
            // Removing first keeps at most one issue per id, so a repeated failure replaces the
            // previous message.
            RemoveLogonFailure(entitlementId);

            // If the id is not among the known identifications, as on Login's not-listed path, the
            // issue carries the id with an empty name.
            var identification = GetAllEntitlements().FirstOrDefault(entitlement => entitlement.Id == entitlementId);
            _logonFailures.Add(new LogonIssue(identification ?? new EntitlementIdentification(entitlementId, string.Empty), errorMessage));
            _logger.Info("[License] Can't log in.  " + errorMessage);

            var handler = LogonFailed;
            if (handler != null)
            {
                handler(this, new LogonFailedEventArgs(entitlementId, errorMessage, exception));
            }
        }

        private void RemoveLogonFailure(int entitlementId)
        {
            // Removes the first issue for this id; with no match, FirstOrDefault yields null and
            // List.Remove just returns false.
            _logonFailures.Remove(_logonFailures.FirstOrDefault(issue => issue.Identification.Id == entitlementId));
        }

        #endregion
    }
}
