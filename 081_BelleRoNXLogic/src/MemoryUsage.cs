namespace BelleRo.NX.Logic
{
    using System.ComponentModel.Composition.Hosting;

    using CacheMgr = BelleRo.CacheManager.Cache;


    using BelleRo.Globals;
    using BelleRo.PersistentStorage;
    using BelleRo.Utilities.BaseTypes;
    using BelleRo.Utilities.Parameters;
    using BelleRo.NX.DataVisualizationControls;

    /// <summary>
    /// This class implements the ILogicComponent for Memory Manager
    /// </summary>
    [System.Diagnostics.CodeAnalysis.SuppressMessage("StyleCop.CSharp.MaintainabilityRules", "SA1402:FileMayOnlyContainASingleClass", Justification = "Reviewed. Suppression is OK here.")]
    public class MemoryUsage : ILogicComponent
    {
        #region Member Variables
        private const double _GreedyAlgorithmPercentageFactor = 0.75;
        private const double _NiceAlgorithmPercentageFactor = 0.9;
        private const int _BytesPerMegabyte = 1048576;

        /// <summary>
        /// Reserved for the OS, external libraries, Xceed window, etc.
        /// </summary>
        private const int _ApplicationReserveSpaceMB = 300;

        /// <summary>
        /// Upper limit of the program memory for a 32-bit process, where the virtual address space is at most 2 GB.
        /// </summary>
        private const int _Absolute32BitMaxProgramMemoryMB = 600;
        #endregion

        /// <summary>
        /// Gets unique Id
        /// </summary>
        public string UniqueId
        {
            get
            {
                return "BelleRoComponent.MemoryUsage";
            }
        }

        /// <summary>
        /// Component active state
        /// </summary>
        public bool IsComponentActive
        {
            get;

            private set;            
        }

        /// <summary>
        /// Gets the settings that manage the Central Memory Manager Settings
        /// </summary>
        public MemoryUsageSettings Settings
        {
            get;
            private set;
        }

        /// <summary>
        /// Gets the Settings
        /// </summary>
        public ParameterSuite ConfigurationSettings
        {
            get
            {
                return null;
            }
        }

        /// <summary>
        /// Gets the configuration settings property name
        /// </summary>
        public string ConfigurationSettingsPropertyName
        {
            get
            {
                return "MemoryUsageConfiguration";
            }
        }

        private static int s_percentTotalMemoryInUse;
        private static long s_totalPhysicalMemoryInBytes;
        private MaximumMemorySizeAlgorithm _maximumMemorySizeAlgorithm;

        /// <summary>
        /// Performs component initialization
        /// </summary>
        /// <param name="container">MEF composition container</param>
        public void Initialize(CompositionContainer container)
        {
            // Initialization runs once; a repeat call while active does nothing.
            if (IsComponentActive)
            {
                return;
            }

            // Fills the static fields with the share of memory in use, as a percentage, and the
            // total physical memory. Both values feed the limit formulas below, so failure stops
            // initialization.
            bool getMemoryStats = NativeMethods.GetMemoryStatus(ref s_percentTotalMemoryInUse, ref s_totalPhysicalMemoryInBytes);
            if (!getMemoryStats)
            {
                throw new LogicFailureException("Could not query memory state");
            }

            bool is64Bit = SystemUtilities.IsProcess64Bit();
            if (!is64Bit)
            {
                // A 32-bit process cannot address more than 2 GB, so installed memory above that
                // is ignored. The shift binds looser than the multiply, so this is 2 << 30 bytes,
                // which is 2 GB.
                s_totalPhysicalMemoryInBytes = System.Math.Min(s_totalPhysicalMemoryInBytes, 2 * (long)1 << 30);
            }

            // Initialize Memory Settings

            int greedyMaximumMemoryUsageLimitMB = (int)(_GreedyAlgorithmPercentageFactor * s_totalPhysicalMemoryInBytes / _BytesPerMegabyte);
            // The greedy limit is 75 percent of total memory minus the reserve, with a floor of
            // 100 MB. For 8 GB this gives 6144 - 300 = 5844 MB.
            greedyMaximumMemoryUsageLimitMB = System.Math.Max(greedyMaximumMemoryUsageLimitMB - _ApplicationReserveSpaceMB, 100);
            if (!is64Bit)
            {
                // A 32-bit process is further capped at 600 MB for program memory.
                greedyMaximumMemoryUsageLimitMB = System.Math.Min(greedyMaximumMemoryUsageLimitMB, _Absolute32BitMaxProgramMemoryMB);
            }

            // The nice limit is 90 percent of the currently free memory, minus the reserve. For 8
            // GB at 40 percent in use: 0.9 * 0.6 * 8192 = 4423, and 4423 - 300 = 4123 MB.
            int niceMaximumMemoryUsageLimitMB = (int)(_NiceAlgorithmPercentageFactor * ((100 - s_percentTotalMemoryInUse) / 100d) * (s_totalPhysicalMemoryInBytes / (double)_BytesPerMegabyte));
            niceMaximumMemoryUsageLimitMB = System.Math.Max(niceMaximumMemoryUsageLimitMB - _ApplicationReserveSpaceMB, 100);
            if (!is64Bit)
            {
                niceMaximumMemoryUsageLimitMB = System.Math.Min(niceMaximumMemoryUsageLimitMB, _Absolute32BitMaxProgramMemoryMB);
            }

            // Keeps the greedy limit from falling below the nice limit. This can happen when the
            // floor or the 32-bit cap equalizes them.
            greedyMaximumMemoryUsageLimitMB = System.Math.Max(greedyMaximumMemoryUsageLimitMB, niceMaximumMemoryUsageLimitMB);

            Settings = new MemoryUsageSettings(greedyMaximumMemoryUsageLimitMB, niceMaximumMemoryUsageLimitMB);

            // Load and track the settings
            UemStorage.LoadAndTrackConfiguration(this.Settings, true);
            Settings.RefreshAlgorithmValues();

            IsComponentActive = true;
        }

        /// <summary>
        /// Shuts down the component
        /// </summary>
        public void Shutdown()
        {
            IsComponentActive = false;
        }

        /// <summary>
        /// Post initialization method. Expected to be invoked after the settings objects are defaulted and updated to UI.
        /// Derived components can override this to perform post component initialization steps using the settings that are available after invoking Initialize.
        /// </summary>
        public void PostInitialize()
        {
        }

        /// <summary>
        /// Pre shutdown method. Expected to be invoked before the shutdown phase is over.
        /// Derived components can override this to perform pre component shutdown steps while the settings are still available after invoking Shutdown.
        /// </summary>
        public void PreShutdown()
        {
        }

        /// <summary>
        /// Updates configuration. Expected to be called after configuration changes occur in core to be able to update the settings.
        /// </summary>
        public void UpdateConfiguration()
        {
            // Pushes the remembered algorithm and the live core limits back into the settings.
            // ForceSetValue is used so the values are written even while the fields are locked
            // against editing.
            this.Settings.MaximumMemoryUsageAlgorithm.EnumValue = this._maximumMemorySizeAlgorithm;

            this.Settings.CacheMaximumMemoryUsageLimitMB.ForceSetValue(CacheMgr.MaximumMemoryUsageLimitMB);
            this.Settings.DisplayMaximumMemoryUsageLimitMB.ForceSetValue(DVGridItem.DisplayMaximumMemoryUsageMB);
        }

        /// <summary>
        /// Applies configuration. Expected to be called after configuration changes occur in settings to update the core.
        /// </summary>
        public void ApplyConfiguration()
        {
            // Remembers the chosen algorithm so that UpdateConfiguration can restore it later.
            _maximumMemorySizeAlgorithm = this.Settings.MaximumMemoryUsageAlgorithm.GetValueAsEnum();

            // The core limit is written only when it differs from the setting, so an unchanged
            // value is not reassigned.
            if (this.Settings.CacheMaximumMemoryUsageLimitMB.GetValue() != CacheMgr.MaximumMemoryUsageLimitMB)
            {
                CacheMgr.MaximumMemoryUsageLimitMB = this.Settings.CacheMaximumMemoryUsageLimitMB.GetValue();
            }

            if (this.Settings.DisplayMaximumMemoryUsageLimitMB.GetValue() != DVGridItem.DisplayMaximumMemoryUsageMB)
            {
                DVGridItem.DisplayMaximumMemoryUsageMB = this.Settings.DisplayMaximumMemoryUsageLimitMB.GetValue();
            }
        }
    }
}
