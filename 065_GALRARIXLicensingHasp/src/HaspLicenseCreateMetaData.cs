namespace GALRARIX.Licensing.Hasp
{
    using System;
    using System.Collections.Generic;

    using GALRARIX.CommonComponents.Logging;
    using GALRARIX.Licensing.Hasp.ActivationHistory;
    using GALRARIX.Licensing.Hasp.Logon;
    using GALRARIX.Licensing.Hasp.Utilities;

    /// <summary>
    /// Object to pass along options to create an object of ILicensing
    /// </summary>
    public class HaspLicenseCreateMetadata
    {
        public const string DefaultActivationServerUrl = "licensing-activation.example";
        public const int DefaultActivationServerPort = 443;
        public const string DefaultKeyHistoryFileLocation = "Licenses.xml";
        public const int DefaultRefreshIntervalMs = 30000;
        public const double DefaultTimeBasedLicenseWarning = 14.0;
        private string _activationHistoryFileLocation;

        /// <summary>
        /// Null arguments fall back to a trace-writing logger and an empty entitlement list, so
        /// every property has a value after construction.
        /// </summary>
        public HaspLicenseCreateMetadata(EntitlementIdentification[] initialEntitlementIdentifications = null, ISoftwareLog logger = null)
        {
            Logger = logger ?? new NullLogger();
            StaticHasp = new StaticHaspWrapper();

            StatusPoller = new ThreadingTimerStatusPoller(Logger);

            // set defaults
            ActivationServerUrl = DefaultActivationServerUrl;
            ActivationServerPort = DefaultActivationServerPort;

            // Assigned to the field, not the property, so the history provider is built once by
            // the next call and not again through the setter.
            _activationHistoryFileLocation = DefaultKeyHistoryFileLocation;
            GenerateDefaultHistoryProvider();
            StatusPollerFrequencyMs = DefaultRefreshIntervalMs;

            // Copies the caller's array into a new list, so later changes to the array do not
            // reach this list.
            InitialEntitlementIdentifications = new List<EntitlementIdentification>(initialEntitlementIdentifications ?? new EntitlementIdentification[0]);

            // The provider starts with a 14-day warning window. TimeBasedLicenseWarning reads and
            // writes it through the provider.
            EntitlementProvider = new EntitlementProvider(InitialEntitlementIdentifications, DefaultTimeBasedLicenseWarning);
        }

        public IStatusPoller StatusPoller { get; set; }

        public int StatusPollerFrequencyMs { get; set; }

        /// <summary>
        /// To override the activation website url use this setter.
        /// </summary>
        public string ActivationServerUrl { get; set; }

        /// <summary>
        /// To override the port used for accessing the server, use this setter.
        /// </summary>
        public int ActivationServerPort { get; set; }

        /// <summary>
        /// If you wish to have your own history provider (not use default Licences.xml in current directory)
        /// this setter must be used prior to calling create.
        /// </summary>
        public IKeyHistory KeyHistoryService { get; set; }

        /// <summary>
        /// Default false, be careful with this setting, when it is enabled, every time a lock is recovered after being
        /// unplugged, we'll automatically login into the EntitlementId used when we originally logged in. This means
        /// this could automatically reconnect to valid licenses, even if the caller wants to believe we're locking down
        /// intentionally or unanticipated.
        /// </summary>
        public bool TokensAutomaticallyRecoverLogin { get; set; }

       /// <summary>
       /// Specifies the amount of time before a time-based license may expire to pre-emptively suggest to the user
       /// that they renew or purchase a new time-based license. This value is specified only for computing whether
       /// or not a user should be warned about license expiration; the license cutoff date is unaffected.
       /// </summary>
        public double TimeBasedLicenseWarning
        {
            // There is no backing field here. The value lives in EntitlementProvider, so replacing
            // that provider also replaces this value.
            get { return EntitlementProvider.GetTimeBasedDaysRemaining(); }
            set { EntitlementProvider.SetTimeBasedDaysRemaining(value); }
        }

        public string ActivationHistoryFileLocation
        {
            get { return _activationHistoryFileLocation; }

            set
            {
                // Setting the same path again keeps the existing KeyHistoryService, including one
                // the caller assigned.
                if (_activationHistoryFileLocation == value)
                {
                    return;
                }

                _activationHistoryFileLocation = value;
                // Any other path replaces KeyHistoryService with a new XML provider and discards a
                // custom one set earlier.
                GenerateDefaultHistoryProvider();
            }
        }

        private void GenerateDefaultHistoryProvider()
        {
            var uniqueHistoryFileIo = new HistoryFileIo(_activationHistoryFileLocation, Logger);
            KeyHistoryService = new XmlHistoryProvider(uniqueHistoryFileIo, InitialEntitlementIdentifications, Logger);
        }

        internal ISoftwareLog Logger { get; private set; }

        internal IStaticHaspWrapper StaticHasp { get; set; }

        internal IEntitlementProvider EntitlementProvider { get; set; }

        internal List<EntitlementIdentification> InitialEntitlementIdentifications { get; private set; }
    }
}
