using BelleRo.ErrorHandling;
using BelleRo.Licensing;
using BelleRo.StatusOutput;
using BelleRo.Utilities;
using BelleRo.Utilities.BaseTypes;
using System;
using System.Diagnostics.CodeAnalysis;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Threading;
using BelleRo.Utilities.Core;
using BelleRo.Globals;
using AppContext = BelleRo.Utilities.BaseTypes.AppContext;
using License = BelleRo.Licensing.License;

namespace BelleRo.CacheManager
{
    /// <summary>
    /// Singleton repository manager class, handles operations related to items
    /// in the cache across all open and referenced images.
    /// </summary>
	[SuppressMessage("Microsoft.Naming", "CA1724:TypeNamesShouldNotMatchNamespaces", Justification = "We are not going to worry about this conflict with System.Net.Cache")]
    public static class Cache
    {
        #region declarations
        /// <summary>
        /// Upper bound on how long the worker waits between cycles; a Set on the processing event
        /// wakes it sooner. It also caps how long one flush pass may run.
        /// </summary>
        const int _WorkerThreadSleepTime = 120; //ms

        /// <summary>
        /// Grace period given to the worker to stop on its own before the runner is forced down.
        /// </summary>
        const int _WorkerThreadShutdownTime = 350; //ms

        /// <summary>
        /// Auto-reset, so one wait consumes one signal; several Set calls before the worker waits
        /// collapse into a single wake-up.
        /// </summary>
        static readonly AutoResetEvent s_requestCacheProcessingEvent = new AutoResetEvent(false);
		
        readonly static IStatusLog s_log = StatusOutputManager.GetLoggerByType(typeof(Cache));
       
        /// <summary>
        /// Initialize resets the limit to this value, so a limit set before Initialize is lost.
        /// </summary>
        const int _MaximumCacheSizeDefaultMB = 1000;

        static int s_cacheMaxSizeLimitMB = _MaximumCacheSizeDefaultMB;

        /// <summary>
        /// Key value that never identifies a cached item.
        /// </summary>
        public const long InvalidKey = -1L;

        // These are different from the locks where the actual items/access log are process. 
		// These locks are just to control access when CurrentCacheMemoryUsage is modified.
        readonly static object s_cacheItemAccessLock = new object();
        /// <summary>
        /// Where both this and s_cacheItemAccessLock are taken, s_cacheItemAccessLock comes first;
        /// keep that order to avoid lock inversion.
        /// </summary>
        readonly static object s_usingItemsDictionaryLock = new object();               // this lock is to be taken before using s_itemsDictionary
        readonly static object s_usingAccessLogDictionaryLock = new object();           // this lock is to be taken before using s_accessLogDictionary
        readonly static NotificationHelper s_notificationHelper = new NotificationHelper("CacheManager");

        const int _CacheItemLoadFailedErrorCode = 1000;

        const int _CacheTerminatedUnexpectedlyErrorCode = 1001;

        const string _ResourceFacilityName = "CacheManager";

        #endregion

        #region declarations - static vars
        /// <summary>
        /// Written by the licence handler and read by the worker without a lock; it only gates
        /// whether the next cycle tries a load.
        /// </summary>
        static bool s_enableLoading;
        /// <summary>
        /// Strictly increasing access stamp, so iterating the sorted access log yields least
        /// recently used first.
        /// </summary>
        static int s_lastAccessIndicator;
        static IDictionary<long, CacheableObjectBase> s_itemsDictionary;
        /// <summary>
        /// Maps access stamp to cache key. Each item has at most one entry, because a new request
        /// removes the old stamp before adding a new one.
        /// </summary>
        static SortedDictionary<int, long> s_accessLogDictionary;

        #endregion

        #region properties

        static ICachePrioritizationStrategy s_prioritizationStrategy;
		
        /// <summary>
        /// Returns the current memory usage of the cache.
        /// </summary>
        public static Int64 CurrentCacheMemoryUsage
        {
            get { return Interlocked.Read(ref s_currentCacheMemoryUsage); }
        }

        /// <summary>
        /// Changed only through Interlocked, so a size report from any thread is never lost.
        /// </summary>
        static long s_currentCacheMemoryUsage;

        /// <summary>
        /// Maximum memory usage of the cache
        /// </summary>
        public static int MaximumMemoryUsageLimitMB
        {
            get { return s_cacheMaxSizeLimitMB; }
            set { s_cacheMaxSizeLimitMB = value; }
        }

        /// <summary>
        /// Maximum memory usage of the cache
        /// </summary>
        internal static long CacheMaxSizeLimitBytes
        {
            // The 1024L forces long arithmetic, so large limits do not overflow int; 1000 MB gives
            // 1,048,576,000 bytes.
            get { return MaximumMemoryUsageLimitMB * 1024 * 1024L; }
        }

        /// <summary>
        /// Number of cycles the cache worker thread has had
        /// </summary>
        internal static int CycleCounter
        {
            get;
            private set;
        }

        /// <summary>
        /// Returns the whether the background job runner thread is working.
        /// </summary>
        public static bool IsCacheRunnerWorking
        {
            get { return s_cacheRunner != null && s_cacheRunner.IsBusy; }
        }

        /// <summary>
        /// Returns the whether the static class is initialized or not.
        /// </summary>
        public static bool IsInitialized
        {
            // Counts Initialize calls not yet matched by Shutdown; only the first call sets up and
            // only the last call tears down.
            get { return s_initializeCount > 0; }
        }

        /// <summary>
        /// Thread-safe property returning the number of cached items.
        /// </summary>
        public static int ItemsCount
        {
            get
            {
                int count;

                lock (s_usingItemsDictionaryLock)
                    count = s_itemsDictionary.Count;

                return count;
            }
        }
        #endregion
        #region methods
        

        static void _VerifyInitialization()
        {
            if (IsInitialized == false)
                throw new CacheNotInitializedException("The Cache must be initialized before usage");
        }

        static BelleRo.Utilities.Core.BackgroundJobRunner s_cacheRunner;

        static int s_initializeCount;
        /// <summary>
        /// Initializes the cache to a given prioritization strategy
        /// </summary>
        /// <param name="strategy">cache prioritization strategy</param>
        public static void Initialize(ICachePrioritizationStrategy strategy)
        {
            // Only the call that raises the count from 0 to 1 sets up state. Later calls just
            // count, and their strategy argument is ignored, even when it is null.
            if (Interlocked.Increment(ref s_initializeCount) == 1)
            {
                if (strategy == null)
                    throw new ArgumentNullException("strategy");

                s_log.Info("Cache: Initialization");

                ThreadManager.Initialize();

                // All shared state is rebuilt here, so after a full Shutdown a later Initialize
                // starts from an empty cache.
                s_cacheMaxSizeLimitMB = _MaximumCacheSizeDefaultMB;
                s_enableLoading = true;
                s_itemsDictionary = new Dictionary<long, CacheableObjectBase>();
                s_accessLogDictionary = new SortedDictionary<int, long>();
                Interlocked.Exchange(ref s_currentCacheMemoryUsage, 0);
                // Starts at 1; items created but never requested still carry stamp 0, which is
                // never in the log.
                s_lastAccessIndicator = 1;

                // The handler is registered before the worker starts, so a licence event can
                // switch loading off before the first cycle.
                License.AddStatusHandler(_HandleLicenseStatusEvents); //prevent loading items until license is checked out

                s_prioritizationStrategy = strategy;

                s_cacheRunner = ThreadManager.CreateJobRunner("Cache Worker");
                s_cacheRunner.BeginJob(_HandleCacheRunnerRunJob, _HandleCacheRunnerJobCompleted);
            }
            else
            {
                s_log.Info("Cache: Incrementing cache initialization counter.");
            }
        }

        /// <summary>
        /// Convenience method- Initializes the cache with the default strategy.
        /// </summary>
        public static void Initialize()
        {
            Initialize(new SimplePrioritizationStrategy());
        }

        static void _HandleCacheRunnerJobCompleted(object sender, RunWorkerCompletedEventArgs e)
        {
            if (e.Error != null)
                s_notificationHelper.Error(_CacheTerminatedUnexpectedlyErrorCode, e.Error.ToString());
        }

        /// <summary>
        /// Gracefully ends all the worker threads. Blocking call, and must be called before the last instance of an application
        /// closes.
        /// </summary>
        public static void Shutdown()
        {
            if (IsInitialized == false)
                throw new CacheManagerFailureException("Shutdown was called on non-initialized cache");

            // Teardown runs only when the last matching Shutdown brings the count to zero.
            if (Interlocked.Decrement(ref s_initializeCount) == 0)
            {
                License.RemoveStatusHandler(_HandleLicenseStatusEvents);

                // The worker is stopped before items are cleaned up, so it cannot load into
                // dictionaries that are being cleared.
                _TerminateTheMonitorThread();

                ThreadManager.Shutdown();

                _CleanupCacheItems();
                s_prioritizationStrategy = null;
            }
            
        }

        [CodeCoverageIgnoreAttribute]
        static void _TerminateTheMonitorThread()
        {
            s_cacheRunner.BeginCancelJob();

            // Wakes the worker from its timed wait so it sees the cancellation without waiting out
            // the sleep.
            s_requestCacheProcessingEvent.Set();

            // A true result means the soft stop did not finish within the grace period and the
            // thread was forced down.
            if (s_cacheRunner.CancelAndForceRunnerShutdown(_WorkerThreadShutdownTime))
                s_log.Warn("Shutdown: Cache worker soft termination was unsuccessful, cache thread was aborted");
            
            s_cacheRunner = null;
        }

        [SuppressMessage("Microsoft.Design", "CA1031:DoNotCatchGeneralExceptionTypes", Justification = "We catch the general exception here since this will be run on a separate thread anyway and so the Exception will NotImplementedException be propagated to the main application. So instead of rethrowing the exception, We report the error back to the application.")]
        static void _HandleCacheRunnerRunJob(object obj, DoWorkEventArgs args)
        {
            AppContext.ProhibitInvokeFromThisThread(); //prohibit invokes from the cache monitor thread

            // Each cycle does at most one load, then a time-boxed flush pass. It then waits up to
            // the sleep time unless a step asked for another cycle at once.
            while (s_cacheRunner.CancellationPending == false)
            {
                s_cacheRunner.ReportAlive();

                //Load new items from the cache, if we have a valid license
                if (s_enableLoading && _IsCacheSizeOverLimit == false && _LoadNextPendingCacheItem())
                    s_requestCacheProcessingEvent.Set();

                //Flush any items if we're over the cache size limit
                if (s_cacheRunner.CancellationPending == false && _FlushCacheMemoryOverLimit()) 
                    s_requestCacheProcessingEvent.Set();

                CycleCounter++; //used for unit testing so that tests can wait for cache to finish all it's pending operations            
                
                s_requestCacheProcessingEvent.WaitOne(_WorkerThreadSleepTime);
            }
            
            // The cleanup also runs on the worker as it exits, so a cancelled worker leaves no
            // loaded data behind.
            _CleanupCacheItems();

            if (s_cacheRunner.CancellationPending)
                args.Cancel = true;

            s_log.Debug("CacheMonitor shutting down");
        }

        /// <summary>
        /// Loads the next cached item that needs to be loaded, if such an item exists.
        /// </summary>
        /// <returns>true, if another operation should be requested. False, if the cache is empty.</returns>
        [SuppressMessage("Microsoft.Design", "CA1031:DoNotCatchGeneralExceptionTypes", Justification = "All exceptions are caught and forwarded to the main thread")]
        static bool _LoadNextPendingCacheItem()
        {
            long idOfItemToLoad;
            object hint;
            do
            {
                // Skips keys the strategy still holds for items no longer in the dictionary, such
                // as removed ones, until it finds a live key or InvalidKey.
                idOfItemToLoad = s_prioritizationStrategy.GetIdOfNextItemToLoad(out hint);
            } while (idOfItemToLoad != InvalidKey && _TryGetItem(idOfItemToLoad, out _) == false);

            if (idOfItemToLoad != InvalidKey)
            {
                CacheableObjectBase item = null;
                try
                {
                    bool haveData;
                    // s_cacheItemAccessLock makes a load and RemoveCacheItem mutually exclusive,
                    // so an item cannot be closed in the middle of a load.
                    lock (s_cacheItemAccessLock)
                    {
                        haveData = _TryGetItem(idOfItemToLoad, out item);
                        // Closed items are removed items; loading them would count memory the
                        // cache no longer tracks.
                        if (haveData && item.State != CacheItemState.Closed)
                        {
                            if (item.State != CacheItemState.Loaded)
                            {
                                // For synchronous items the load completes inside this call. For
                                // asynchronous items it only starts the load, so the size read
                                // next may still be 0.
                                item.ForceDataLoad(hint);
                                long memoryConsumption = item.GetMemoryConsumptionInBytes();
                                Interlocked.Add(ref s_currentCacheMemoryUsage, memoryConsumption);
                            }

                            // The strategy is told even when the item was already Loaded, so it
                            // stops offering this key.
                            s_prioritizationStrategy.CacheItemWasLoaded(idOfItemToLoad);
                        }
                    }
                }
                catch (Exception e)
                {
                    ExceptionReporter.Reporter.HandleException(e, ExceptionStatus.HandledRecovered);
                    // item is null when the failure happened before the lookup, such as in the
                    // strategy call; then no state is changed.
                    if (item != null)
                        item.State = CacheItemState.FailedToLoad;
                    s_notificationHelper.Error(_CacheItemLoadFailedErrorCode, e.ToString());
                }
                //Load it syncronously on the worker thread
            }

            // true whenever a key was found, even if the load failed, so the worker asks for
            // another cycle at once.
            return (idOfItemToLoad != InvalidKey); //true, if another operation should be requested. False, if the cache is empty.
        }

        static long _MegabytesToBytes(int numberOfMegabytes)
        {
            // 1L<<20 is 1,048,576; the long operand keeps the product from overflowing int.
            return numberOfMegabytes * (1L<<20);
        }

        static bool _TryGetItem(long key, out CacheableObjectBase item)
        {
            lock (s_usingItemsDictionaryLock)
                return s_itemsDictionary.TryGetValue(key, out item);
        }

        static bool _IsCacheSizeOverLimit
        {
            // A usage of zero or less is never over the limit, even with a limit of 0 MB.
            get { return CurrentCacheMemoryUsage > 0 && CurrentCacheMemoryUsage > _MegabytesToBytes(MaximumMemoryUsageLimitMB); }
        }

        /// <summary>
        /// Flushes items in memory until the current memory usage is below the cache size limit.
        /// </summary>
        /// <returns>whether the method has been able to flush any items</returns>
        static bool _FlushCacheMemoryOverLimit()
        {
            // Time box so that a long eviction run cannot hold off loading and cancellation checks
            // for more than one sleep period.
            DateTime timeLimit = DateTime.Now.AddMilliseconds(_WorkerThreadSleepTime);

            bool hasUnloadedData = false;
            while (s_cacheRunner.CancellationPending == false && DateTime.Now < timeLimit && _IsCacheSizeOverLimit)
            {

                // Reset each pass, so the loop ends as soon as one pass evicts nothing.
                hasUnloadedData = false;
                
                s_cacheRunner.ReportAlive();

                try
				{
                    long idOfItemToFlush = s_prioritizationStrategy.GetIdOfNextItemToFlush();

                    // The access log is used only when the strategy names nothing to flush.
                    if (idOfItemToFlush == InvalidKey)
                    {
                        CacheableObjectBase itemToFlush;
                        lock (s_usingItemsDictionaryLock)
                        lock (s_usingAccessLogDictionaryLock)
                        {
                            if (s_accessLogDictionary.Count > 0)
                            {
                                //Iterating items in the access log from oldest to newest, flush the first one which current state is Loaded.
                                foreach (KeyValuePair<int, long> item in s_accessLogDictionary)
                                {
                                    // A log entry whose key is gone from the dictionary is also
                                    // taken, so stale entries get purged. Such a pick then flushes
                                    // nothing below.
                                    if (s_itemsDictionary.TryGetValue(item.Value, out itemToFlush) == false ||
                                        (itemToFlush.State == CacheItemState.Loaded))
                                    {
                                        idOfItemToFlush = item.Value;
                                        // Removing from the SortedDictionary while enumerating is
                                        // allowed only because break follows at once.
                                        s_accessLogDictionary.Remove(item.Key);

                                        break;
                                    }
                                }
                            }
                        }

                        if (idOfItemToFlush == InvalidKey)
                            s_log.Warn("Cache: Memory consumption too high - but could not find items to remove");
                        else
                            s_log.Debug("Cache: Memory consumption too high - removing objects");
                    }

                    if(idOfItemToFlush != InvalidKey)
                    {
                        CacheableObjectBase item;
                        lock(s_usingItemsDictionaryLock)
                        {
                            if(s_itemsDictionary.TryGetValue(idOfItemToFlush, out item))
                            {
                                if(item.State == CacheItemState.Loaded)
                                {
                                    // The size is subtracted before FlushData, because once the
                                    // data is null the item reports 0 bytes.
                                    Interlocked.Add(ref s_currentCacheMemoryUsage, -item.GetMemoryConsumptionInBytes());
                                    
                                    item.FlushData();
                                }

                                // The strategy is told even when the item was not Loaded, so the
                                // same key is not offered again.
                                s_prioritizationStrategy.CacheItemWasFlushed(item.CacheKey);

                                hasUnloadedData = true;
                            }
                        }
                    }

                }
				catch(ArgumentNullException nullException)
                {
                    ExceptionReporter.Reporter.HandleException(nullException, ExceptionStatus.HandledRecovered);
                    // Invoke hands the exception to the application context; the callback rethrows
                    // it there as a CacheManagerFailureException.
                    AppContext.Invoke(new Action<object>(_CacheFailureCallBack), nullException); //need to terminate the monitor thread in this instance
                }
                catch(InvalidOperationException operationException)
                {
                    ExceptionReporter.Reporter.HandleException(operationException, ExceptionStatus.HandledRecovered);
                    AppContext.Invoke(new Action<object>(_CacheFailureCallBack), operationException); //need to terminate the monitor thread in this instance
                }

                // Stops when nothing could be evicted, which avoids spinning until the time limit
                // while usage stays over the limit.
                if (hasUnloadedData == false)
                    break; //we couldn't find any data to unload that which would bring us under the size limit; give up using this loop
            }

            return hasUnloadedData;
        }

        static void _CleanupCacheItems()
        {

            // The access log is cleared first, and under its own lock, so the two locks are never
            // held at once here.
            lock (s_usingAccessLogDictionaryLock)
                    s_accessLogDictionary.Clear();

            lock (s_usingItemsDictionaryLock)
            {
                foreach (CacheableObjectBase item in s_itemsDictionary.Values)
                {
                    item.FlushData();
                }

                s_itemsDictionary.Clear();

                // Usage is reset outright rather than adjusted per item, so any drift from async
                // size reports is discarded.
                Interlocked.Exchange(ref s_currentCacheMemoryUsage, 0);
            }
        }

        /// <summary>
        /// Reports to the cache that the given cacheable item was available (from the cache or from storage)
        /// </summary>
        /// <param name="item">Item which was requested</param>
        /// <param name="hint">Optional hint to the prioritization algorithm</param>
        public static void ReportCacheRequest(CacheableObjectBase item, object hint)
        {
            // item must not be null; its key and stamp are read without a check.
            _VerifyInitialization();

            bool succeeded;
            lock (s_usingAccessLogDictionaryLock)
            {
                //Remove the last access log of this item
                succeeded = s_accessLogDictionary.ContainsKey(item.LastAccessIndicator);
                if (succeeded)
                {
                    s_accessLogDictionary.Remove(item.LastAccessIndicator);
                }
                    
                //Add a new access log entry
                item.LastAccessIndicator = s_lastAccessIndicator++;
                s_accessLogDictionary.Add(item.LastAccessIndicator, item.CacheKey);
            }
            
            //Optimization only - could improve the processor usage
            s_prioritizationStrategy.ProcessCacheHint(item.CacheKey, hint);

            //Signal the cache thread that more processing should be done.
            s_requestCacheProcessingEvent.Set();
        }

        /// <summary>
        /// Registers the cache item with the cache, generating a new unique key for it and
        /// adding it to the access log of the cache.
        /// </summary>
        /// <param name="cacheItem">Cache item to insert</param>
        /// <returns>The key assigned to the cache item</returns>
        public static long InsertCacheItem(CacheableObjectBase cacheItem)
        {
            _VerifyInitialization();

            // A key is generated before the null check, so a null argument still uses up a key.
            long key = Key.GenerateKey();

            if(cacheItem != null)
            {
                cacheItem.AssignCacheKey(key);
                cacheItem.State = CacheItemState.Unloaded;

                lock(s_usingItemsDictionaryLock)
                {
                    // Counts whatever the item reports now, usually 0 for a new item; later loads
                    // add to it through their own paths.
                    Interlocked.Add(ref s_currentCacheMemoryUsage, cacheItem.GetMemoryConsumptionInBytes());
                    // Add throws on a duplicate key, in which case the item is already keyed and
                    // counted but not stored.
                    s_itemsDictionary.Add(key, cacheItem);
                }
                
                s_prioritizationStrategy.CacheItemWasInserted(key);



            }
            else
            {
                throw new ArgumentNullException("cacheItem", "Can't insert a null cacheable item to the cache");
            }

            return key;
        }

		public static void RemoveAllCacheItems()
        {

            List<long> cacheKeys;
            lock (s_usingItemsDictionaryLock)
            {
                // Keys are copied first because RemoveCacheItem changes the dictionary; iterating
                // Values directly would throw.
                cacheKeys = s_itemsDictionary.Values.Select(v => v.CacheKey).ToList();
            }

            foreach (var key in cacheKeys)
            {
                // Each removal takes the locks itself, in the documented order.
                RemoveCacheItem(key);
            }
        }

        /// <summary>
        /// Removes the item from the cache, deleting any references to it.
        /// </summary>
        /// <param name="item">Item to remove</param>
        public static void RemoveCacheItem(CacheableObjectBase item)
        {
             RemoveCacheItem(item.CacheKey);
        }

        /// <summary>
        /// Removes the cacheable item with the given key from the cache, deleting any references to it.
        /// </summary>
        /// <param name="key">Key of the cacheable item to remove</param>
        /// <returns>Removed cacheable item.</returns>
        public static CacheableObjectBase RemoveCacheItem(long key)
        {
            _VerifyInitialization();

            CacheableObjectBase itemBeingRemoved;
            bool succeeded;
            lock (s_cacheItemAccessLock)
            {
                lock (s_usingItemsDictionaryLock)
                {
                    succeeded = s_itemsDictionary.TryGetValue(key, out itemBeingRemoved);
                    if (succeeded)
                    {
                        // Subtracted before FlushData, for the same reason as in the flush loop.
                        Interlocked.Add(ref s_currentCacheMemoryUsage, -itemBeingRemoved.GetMemoryConsumptionInBytes());
                        itemBeingRemoved.FlushData();
                        // Closed tells the worker's load path to skip this instance if it still
                        // gets the key.
                        itemBeingRemoved.State = CacheItemState.Closed;
                        s_itemsDictionary.Remove(key);
                    }
                }
            }

            if(succeeded)
            {
                lock(s_usingAccessLogDictionaryLock)
                {
                    succeeded = s_accessLogDictionary.ContainsKey(itemBeingRemoved.LastAccessIndicator);
                    if (succeeded)
                    {
                        s_accessLogDictionary.Remove(itemBeingRemoved.LastAccessIndicator);
                    }
                }
            }

            // Null when the key was not found, so the strategy is told only about keys that were
            // present.
            if(itemBeingRemoved != null)
                s_prioritizationStrategy.CacheItemWasRemoved(key);
           
            return itemBeingRemoved;
        }

        static void _CacheFailureCallBack(object result)
        {
            throw new CacheManagerFailureException("Cache worker-thread failure", (Exception) result);
        }

        /// <summary>
        /// previousMemoryConsumption is the size before the change; the difference is added. For
        /// example, 0 then a 4 MB load adds 4,194,304 bytes.
        /// </summary>
        public static void ReportMemoryConsumptionChange(CacheableObjectBase origin, long previousMemoryConsumption)
        {
            if (IsInitialized == false)
                return;

            // Items not in the cache do not affect usage. No cache lock is taken: the caller may
            // hold the item's own lock, which the cache's lock holders take after theirs.
            if(s_itemsDictionary.ContainsKey(origin.CacheKey))
                Interlocked.Add(ref s_currentCacheMemoryUsage, origin.GetMemoryConsumptionInBytes() - previousMemoryConsumption);
        }

        #region license event handling

        /// <summary>
        /// Only gates new loads; items already loaded stay cached while no key is available.
        /// </summary>
        static void _HandleLicenseStatusEvents(object sender, LicenseStatusEventArgs e)
        {
            s_enableLoading = e.KeyAvailable;
        }
        #endregion
        #endregion
    }
}
