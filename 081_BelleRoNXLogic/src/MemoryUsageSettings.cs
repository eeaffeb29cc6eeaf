/*
 * Holds the memory settings for the cache and the display: the algorithm choice, their two MB
 * limits and a cache share in percent. The constructor stores the greedy and nice totals, creates
 * the parameters and makes the cache limit depend on the algorithm. A change to the algorithm's
 * value then recomputes both limits. Greedy and Nice split the matching total by the cache share
 * and lock both limits. Any other algorithm value keeps the current limits and makes them
 * editable. RefreshAlgorithmValues repeats the split on demand, for example after stored values
 * have been loaded.
 */
namespace BelleRo.NX.Logic
{
    using BelleRo.Globals;
    using BelleRo.Utilities.Parameters;

    /// <summary>
    /// This class handles the memory usages limits by the Cache Manager and Display Manager.
    /// </summary>
    [System.Diagnostics.CodeAnalysis.SuppressMessage("Microsoft.Naming", "CA1710:IdentifiersShouldHaveCorrectSuffix")]
    public class MemoryUsageSettings : ParameterSuite
    {
        private const string _MaximumMemoryUsageAlgorithmID = "MaximumMemoryUsageAlgorithm";
        private const string _CacheMaximumMemoryUsageLimitMBid = "CacheMaximumMemoryUsageLimitMB";
        private const string _DisplayMaximumMemoryUsageLimitMBid = "DisplayMaximumMemoryUsageLimitMB";
        private const string _PercentOfMemoryAllocatedToCacheID = "PercentOfMemoryAllocatedToCache";
        /// <summary>
        /// With the default of 60, the cache gets 60 percent of the chosen total and the display
        /// gets the other 40 percent.
        /// </summary>
        private const int _DefaultPercentOfMemoryAllocatedToCache = 60;

        /// <summary>
        /// This is the lowest limit, in MB, that either the cache or the display limit accepts.
        /// </summary>
        private const int _MaximumMemoryUsageLimitMBLowerBound = 10;
        private const int _MaximumMemoryUsageLimitMBUpperBound = int.MaxValue;
        /// <summary>
        /// Nice is the default, so new settings use the nice total until an algorithm is stored or
        /// chosen.
        /// </summary>
        private const MaximumMemorySizeAlgorithm _MaximumMemoryUsageAlgorithmDefault = MaximumMemorySizeAlgorithm.Nice;
        /// <summary>
        /// This is the total in MB that the Nice case splits; it is fixed once the object is built.
        /// </summary>
        private readonly int _niceMaximumMemoryUsageLimitMB;

        public FixedEnumParameter<MaximumMemorySizeAlgorithm> MaximumMemoryUsageAlgorithm
        {
            get;
            private set;
        }

        public ValueParameter<int> CacheMaximumMemoryUsageLimitMB
        {
            get;
            private set;
        }

        public ValueParameter<int> DisplayMaximumMemoryUsageLimitMB
        {
            get;
            private set;
        }

        /// <summary>
        /// This parameter has empty display strings and no public accessor; its value, from 0 to
        /// 100, is the cache's share in every split.
        /// </summary>
        private ValueParameter<int> _PercentOfMemoryAllocatedToCache
        {
            get;
            set;
        }

        public int GreedyMaximumMemoryUsageLimitMB
        {
            get;
            private set;
        }

        public MemoryUsageSettings(int greedyMaximumMemoryUsageLimitMB, int niceMaximumMemoryUsageLimitMB) :
            base("MemoryUsageSettings")
        {
            GreedyMaximumMemoryUsageLimitMB = greedyMaximumMemoryUsageLimitMB;
            _niceMaximumMemoryUsageLimitMB = niceMaximumMemoryUsageLimitMB;

            this.MaximumMemoryUsageAlgorithm = FixedEnumParameter<MaximumMemorySizeAlgorithm>.Create(this,
                _MaximumMemoryUsageAlgorithmID,
                UserStrings.MaximumMemoryUsageAlgorithmDisplayName,
                UserStrings.MaximumMemoryUsageAlgorithmDescription,
                Facets.All & ~Facets.Value,
                (int)_MaximumMemoryUsageAlgorithmDefault);

            this.CacheMaximumMemoryUsageLimitMB = ValueParameter<int>.Create(this,
                _CacheMaximumMemoryUsageLimitMBid,
                UserStrings.CacheMaximumMemoryUsageLimitTitle,
                UserStrings.CacheMaximumMemoryUsageLimitDescription,
                Facets.All & ~Facets.Value,
                100,
                new FixedLimitInt(_MaximumMemoryUsageLimitMBLowerBound, _MaximumMemoryUsageLimitMBUpperBound));

            this.DisplayMaximumMemoryUsageLimitMB = ValueParameter<int>.Create(this,
                _DisplayMaximumMemoryUsageLimitMBid,
                UserStrings.DisplayMaximumMemoryUsageLimitTitle,
                UserStrings.DisplayMaximumMemoryUsageLimitDescription,
                Facets.All & ~Facets.Value,
                100,
                new FixedLimitInt(_MaximumMemoryUsageLimitMBLowerBound, _MaximumMemoryUsageLimitMBUpperBound));

            this._PercentOfMemoryAllocatedToCache = ValueParameter<int>.Create(this,
                _PercentOfMemoryAllocatedToCacheID,
                string.Empty,
                string.Empty,
                Facets.All & ~Facets.Value,
                _DefaultPercentOfMemoryAllocatedToCache,
                new FixedLimitInt(0, 100));

            // Each change to the algorithm parameter calls the handler, so the limits follow the
            // selected algorithm.
            CacheMaximumMemoryUsageLimitMB.AddDependencyOn(MaximumMemoryUsageAlgorithm, _HandleCacheMaxSizeAlgorithmChanged);
            // This runs once now, so both limits are set from the default algorithm even before
            // any stored value is applied.
            _HandleCacheMaxSizeAlgorithmChanged(Facets.Value);
        }

        public void RefreshAlgorithmValues()
        {
            _HandleCacheMaxSizeAlgorithmChanged(Facets.Value);
        }

        private void _HandleCacheMaxSizeAlgorithmChanged(Facets facet)
        {
            // The callback can be raised for any facet, but only a value change recomputes the
            // limits.
            if (facet == Facets.Value)
            {
                switch (MaximumMemoryUsageAlgorithm.GetValueAsEnum())
                {
                case MaximumMemorySizeAlgorithm.Greedy:
                    // Integer division rounds both parts down, so they can add up to less than the
                    // total. With 1001 MB and 60 percent, 60060 / 100 gives 600 for the cache, and
                    // 40040 / 100 gives 400 for the display.
                    CacheMaximumMemoryUsageLimitMB.ForceSetValue(GreedyMaximumMemoryUsageLimitMB * _PercentOfMemoryAllocatedToCache.GetValue() / 100);
                    DisplayMaximumMemoryUsageLimitMB.ForceSetValue(GreedyMaximumMemoryUsageLimitMB * (100 - _PercentOfMemoryAllocatedToCache.GetValue()) / 100);
                    CacheMaximumMemoryUsageLimitMB.SetIsModifiable(false);
                    DisplayMaximumMemoryUsageLimitMB.SetIsModifiable(false);
                    break;

                case MaximumMemorySizeAlgorithm.Nice:
                    // This is the same split as Greedy, but it uses the nice total.
                    CacheMaximumMemoryUsageLimitMB.ForceSetValue(_niceMaximumMemoryUsageLimitMB * _PercentOfMemoryAllocatedToCache.GetValue() / 100);
                    DisplayMaximumMemoryUsageLimitMB.ForceSetValue(_niceMaximumMemoryUsageLimitMB * (100 - _PercentOfMemoryAllocatedToCache.GetValue()) / 100);
                    CacheMaximumMemoryUsageLimitMB.SetIsModifiable(false);
                    DisplayMaximumMemoryUsageLimitMB.SetIsModifiable(false);
                    break;

                // The limits keep their present values and become user-editable, so any value the
                // user enters is no longer overwritten here.
                default:
                    CacheMaximumMemoryUsageLimitMB.SetIsModifiable(true);
                    DisplayMaximumMemoryUsageLimitMB.SetIsModifiable(true);
                    break;
                }
            }
        }
    }
}
