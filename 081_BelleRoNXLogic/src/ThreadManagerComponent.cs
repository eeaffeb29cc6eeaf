namespace BelleRo.NX.Logic
{
    using System.ComponentModel.Composition.Hosting;
    using System.Diagnostics.CodeAnalysis;
    using BelleRo.PersistentStorage;
    using BelleRo.Utilities;
    using BelleRo.Utilities.BaseTypes;
    using BelleRo.Utilities.Core;
    using BelleRo.Utilities.Parameters;

    /// <summary>
    /// ParameterSuite that facilitates startup and shutdown of the component
    /// </summary>
    [SuppressMessage("Microsoft.Naming", "CA1710:IdentifiersShouldHaveCorrectSuffix")]
    public class ThreadManagerComponent : ParameterSuite, Globals.ILogicComponent
    {
        /// <summary>
        /// Initializes this logic component.
        /// </summary>
        /// <param name="container">Composition container.</param>
        public void Initialize(CompositionContainer container)
        {
            // ThreadManager is started before the stored settings are loaded and tracked.
            BelleRo.Utilities.Core.ThreadManager.Initialize();
            UemStorage.LoadAndTrackConfiguration(this, true);
            IsComponentActive = true;
        }

        /// <summary>
        /// Gets the unique id of this component
        /// </summary>
        public string UniqueId
        {
            get
            {
                return "BelleRoComponent.ThreadManager";
            }
        }

        /// <summary>
        /// Gets the value that tells if the component was initialized.
        /// </summary>
        public bool IsComponentActive { get; private set; }

        /// <summary>
        /// Gets ParameterSuite that holds application parameters.
        /// </summary>
        public ParameterSuite ConfigurationSettings
        {
            // No configuration settings are returned, although UpdateConfiguration and
            // ApplyConfiguration still move the two values.
            get { return null; }
        }

        /// <summary>
        /// Gets the configuration setting property name of the component
        /// </summary>
        public string ConfigurationSettingsPropertyName
        {
            get
            {
                return "ThreadManagerConfiguration";
            }
        }

        /// <summary>
        /// Shutdown this component.
        /// </summary>
        public void Shutdown()
        {
            // ThreadManager is shut down before the component is marked inactive.
            BelleRo.Utilities.Core.ThreadManager.Shutdown();
            IsComponentActive = false;
        }

        /// <summary>
        /// Finish initialization after all compontents are up.
        /// </summary>
        public void PostInitialize()
        {
        }

        /// <summary>
        /// Prepare for shutdown while components are available.
        /// </summary>
        public void PreShutdown()
        {
        }

        /// <summary>
        /// Update the UI parameter values with parameter values from the logic layer.
        /// </summary>
        public void UpdateConfiguration()
        {
            JobAliveTimeout.SetValue(BelleRo.Utilities.Core.ThreadManager.JobAliveTimeout);
            RecurringWarningPeriod.SetValue(BelleRo.Utilities.Core.ThreadManager.RecurringWarningPeriod);
        }

        /// <summary>
        /// Apply the parameter values to the logic layer.
        /// </summary>
        public void ApplyConfiguration()
        {
            // The values are copied as they are, with no range checks in this class.
            BelleRo.Utilities.Core.ThreadManager.JobAliveTimeout = JobAliveTimeout.GetValue();
            BelleRo.Utilities.Core.ThreadManager.RecurringWarningPeriod = RecurringWarningPeriod.GetValue();
        }

        /// <summary>
        /// Gets the Job Alive Timeout status of the application
        /// </summary>
        public ValueParameter<int> JobAliveTimeout { get; private set; }

        /// <summary>
        /// Gets the Recurring Warning status of the application
        /// </summary>
        public ValueParameter<int> RecurringWarningPeriod { get; private set; }

        /// <summary>
        /// Initializes a new instance of the <see cref="ThreadManagerComponent" /> class.
        /// </summary>
        public ThreadManagerComponent()
            : base("ThreadManagerComponent")
        {
            // The default job alive timeout is 120000, which is two minutes if the unit is
            // milliseconds. No limit is supplied.
            JobAliveTimeout = ValueParameter<int>.Create(
                this,
                "JobAliveTimeout",
                UserStrings.BackgroundJobResponsiveTimeoutDisplayName,
                UserStrings.BackgroundJobResponsiveTimeoutDescription,
                120000);
            JobAliveTimeout.SetIsPersistent(true);

            // The default recurring warning period is 300000, which is five minutes if the unit is
            // milliseconds.
            RecurringWarningPeriod = ValueParameter<int>.Create(
                this,
                "RecurringWarningPeriod",
                UserStrings.RecurringWarningPeriodDisplayName,
                UserStrings.RecurringWarningPeriodDescription,
                300000);
            RecurringWarningPeriod.SetIsPersistent(true);
        }
    }
}
