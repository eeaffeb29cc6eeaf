namespace BelleRo.NX.Logic
{
    #region Using Directives

    using System.Diagnostics.CodeAnalysis;

    using BelleRo.Globals;
    using BelleRo.Utilities;
    using BelleRo.Utilities.BaseTypes;
    using BelleRo.Utilities.Parameters;
    
    #endregion

    /// <summary>
    /// Represents the resource configuration parameter suite.
    /// This suite is used by the global configuration paramter suite.
    /// </summary>
    [Scriptable]
    [SuppressMessage("Microsoft.Naming", "CA1710:IdentifiersShouldHaveCorrectSuffix")]
    public class ResourceConfiguration : ParameterSuite
    {
        /// <summary>
        /// Gets the algorithm to to determine the usage of meory for the cache manager and the display manager.
        /// </summary>
        /// <value>
        /// Algorithm to determine the maximum amount of memory reserved for datasets.
        /// </value>
        [Scriptable]
        public FixedEnumParameter<MaximumMemorySizeAlgorithm> MaximumMemoryUsageAlgorithm { get; private set; }

        /// <summary>
        /// Gets the value for the max amount of memory in megabytes that the cache manager is allowed to take.
        /// </summary>
        /// <value>
        /// The maximum cache memory.
        /// </value>
        [Scriptable]
        public ValueParameter<int> CacheMaximumMemoryUsageMB { get; private set; }

        /// <summary>
        /// Gets the value for the maximum amount of memory in megabytes that the display manager is allowed to take.
        /// </summary>
        /// <value>
        /// The maximum display memory.
        /// </value>
        [Scriptable]
        public ValueParameter<int> DisplayMemoryMaximumMemoryUsageMB { get; private set; }

        /// <summary>
        /// Gets the period for the recurring warning to display.
        /// </summary>
        /// <value>
        /// The recurring warning period.
        /// </value>
        [Scriptable]
        public ValueParameter<int> RecurringWarningPeriod { get; private set; }

        /// <summary>
        /// Gets the timeout in milliseconds to indicate timeout for a executing job.
        /// </summary>
        /// <value>
        /// The job alive timeout in milliseconds.
        /// </value>
        [Scriptable]
        public ValueParameter<int> JobAliveTimeout { get; private set; }

        /// <summary>
        /// Initializes a new instance of the <see cref="ResourceConfiguration"/> class.
        /// </summary>
        public ResourceConfiguration()
            : base("ResourceConfiguration", UserStrings.AdministrationResourceConfigurationTitle)
        {
            // These are the same parameter objects owned by the memory usage settings, not copies,
            // so edits made through this suite change the live settings read by the memory
            // manager.
            this.MaximumMemoryUsageAlgorithm = ApplicationLogic.MemoryUsage.Settings.MaximumMemoryUsageAlgorithm;
            this.AddParameter(this.MaximumMemoryUsageAlgorithm);

            // The limit is in megabytes and applies to the cache manager only; the display manager
            // has its own separate limit below.
            this.CacheMaximumMemoryUsageMB = ApplicationLogic.MemoryUsage.Settings.CacheMaximumMemoryUsageLimitMB;
            this.AddParameter(this.CacheMaximumMemoryUsageMB);

            this.DisplayMemoryMaximumMemoryUsageMB = ApplicationLogic.MemoryUsage.Settings.DisplayMaximumMemoryUsageLimitMB;
            this.AddParameter(this.DisplayMemoryMaximumMemoryUsageMB);

            // Shared with the thread manager in the same way; the value is in milliseconds.
            this.JobAliveTimeout = ApplicationLogic.ThreadManager.JobAliveTimeout;
            this.AddParameter(this.JobAliveTimeout);

            // Added after the job timeout, so the suite lists the parameters in this order rather
            // than in the order the properties are declared.
            this.RecurringWarningPeriod = ApplicationLogic.ThreadManager.RecurringWarningPeriod;
            this.AddParameter(this.RecurringWarningPeriod);
        }
    }
}
