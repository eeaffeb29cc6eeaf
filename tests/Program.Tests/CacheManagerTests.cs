/*
 * Drives the static cache through its public calls. Items are inserted, and their data is
 * requested with a callback that the cache worker calls through AppContext. The tests then check
 * memory usage, item state and eviction. Request waits on a ManualResetEventSlim for up to five
 * seconds, and WaitFor polls for counters that the worker updates after it has handed data out.
 * Every test pairs Initialize with Shutdown in a finally block, because the cache is static and
 * its start and stop are counted.
 */
using System;
using System.Threading;
using BelleRo.CacheManager;
using BelleRo.Utilities.BaseTypes;
using Xunit;

namespace Program.Tests
{
    /// <summary>
    /// The cache is one static instance with a worker thread that hands data out through
    /// AppContext, so these tests run in the AppContext collection, one at a time.
    /// </summary>
    [Collection("BaseTypesAppContext")]
    public class CacheManagerTests
    {
        private const int OneMegabyte = 1024 * 1024;

        /// <summary>
        /// Reports a fixed size, so the cache's memory totals can be predicted exactly.
        /// </summary>
        private sealed class Block : IMemoryConsumer
        {
            public Block(long size) { MemoryConsumptionInBytes = size; }

            public long MemoryConsumptionInBytes { get; private set; }
        }

        private sealed class CachedBlock : CacheableObject<Block>
        {
            private readonly long _size;

            /// <summary>
            /// Passing Cache.ReportCacheRequest ties the item to the cache, so RequestData goes
            /// through the cache worker.
            /// </summary>
            public CachedBlock(long size) : base(Cache.ReportCacheRequest) { _size = size; }

            public int Loads { get; private set; }

            protected override Block DataLoadOverride()
            {
                // Counts each call the cache makes for data, so a test can show that a cached hit
                // does not load again.
                Loads++;
                // A negative size makes the load throw, which the failure test relies on.
                if (_size < 0)
                    throw new InvalidOperationException("storage unreadable");
                return new Block(_size);
            }
        }

        private sealed class AsyncBlock : AsyncCacheableObject<Block>
        {
            public AsyncBlock() : base(Cache.ReportCacheRequest, Cache.ReportMemoryConsumptionChange) { }

            protected override void SetupDataLoadingOverride(object hint)
            {
                // Completion is reported during setup, with a one-megabyte block and no error.
                ReportLoadCompleted(new Block(OneMegabyte), null);
            }
        }

        /// <summary>Requests the item's data and waits for the cache worker to deliver it.</summary>
        private static Tuple<Block, Exception> _Request(CacheableObjectBase<Block> item)
        {
            // RequestData has the shape Request expects, with object as the origin type.
            return Request<object, Block>(item.RequestData);
        }

        /// <summary>Makes a request of cached data and waits for the cache worker to deliver it.</summary>
        internal static Tuple<T, Exception> Request<TOrigin, T>(Action<Action<TOrigin, T, Exception>, object> request)
        {
            T delivered = default(T);
            Exception error = null;
            using (var done = new ManualResetEventSlim())
            {
                // The callback stores the data and the error before setting the event, so both are
                // assigned by the time Wait returns true.
                request((origin, data, exception) => { delivered = data; error = exception; done.Set(); }, null);
                // If nothing arrives within five seconds the assertion fails, so the test does not
                // hang.
                Assert.True(done.Wait(5000), "the cache worker delivered nothing");
            }
            return Tuple.Create(delivered, error);
        }

        [Fact]
        public void RequestedItemIsLoadedOnceAndItsMemoryCounted()
        {
            Cache.Initialize();
            try
            {
                var item = new CachedBlock(3 * OneMegabyte);
                Cache.InsertCacheItem(item);
                Assert.Equal(1, Cache.ItemsCount);
                // Inserting does not load anything; the item stays Unloaded until it is requested.
                Assert.Equal(CacheItemState.Unloaded, item.State);

                var first = _Request(item);
                Assert.Null(first.Item2);
                Assert.Equal(3 * OneMegabyte, first.Item1.MemoryConsumptionInBytes);
                Assert.Equal(CacheItemState.Loaded, item.State);
                // The worker counts the memory just after it has handed the data out.
                ApexRemotingTests.WaitFor(() => Cache.CurrentCacheMemoryUsage != 0, 5);
                Assert.Equal(3L * OneMegabyte, Cache.CurrentCacheMemoryUsage);

                // A second request is served from the cache without loading again.
                var second = _Request(item);
                Assert.Same(first.Item1, second.Item1);
                Assert.Equal(1, item.Loads);
            }
            finally
            {
                Cache.Shutdown();
            }
        }

        [Fact]
        public void AsynchronousItemDeliversWhatItsLoadReports()
        {
            Cache.Initialize();
            try
            {
                var item = new AsyncBlock();
                Cache.InsertCacheItem(item);

                var result = _Request(item);

                Assert.Null(result.Item2);
                Assert.Equal(OneMegabyte, result.Item1.MemoryConsumptionInBytes);
                Assert.Equal(CacheItemState.Loaded, item.State);
            }
            finally
            {
                Cache.Shutdown();
            }
        }

        [Fact]
        public void OverTheLimitTheLeastRecentlyUsedItemIsFlushed()
        {
            Cache.Initialize();
            try
            {
                // Initialize resets the limit to 1000 MB, so it is lowered afterwards.
                Cache.MaximumMemoryUsageLimitMB = 1;
                // Two 600 KB items make 1200 KB, more than the 1 MB limit of 1024 KB, so loading
                // the newer one must flush the older one.
                var older = new CachedBlock(600 * 1024);
                var newer = new CachedBlock(600 * 1024);
                Cache.InsertCacheItem(older);
                Cache.InsertCacheItem(newer);

                _Request(older);
                _Request(newer);
                // Eviction happens on the worker thread, so the test polls before asserting.
                ApexRemotingTests.WaitFor(() => older.State == CacheItemState.Unloaded, 5);

                Assert.Equal(CacheItemState.Unloaded, older.State);
                Assert.Equal(CacheItemState.Loaded, newer.State);
                // Only the newer item's 600 KB is still counted, yet both items stay in the cache.
                Assert.Equal(600L * 1024, Cache.CurrentCacheMemoryUsage);
                Assert.Equal(2, Cache.ItemsCount);
            }
            finally
            {
                Cache.Shutdown();
            }
        }

        [Fact]
        public void InvalidatedOrRemovedItemsGiveTheirMemoryBack()
        {
            Cache.Initialize();
            try
            {
                var item = new CachedBlock(OneMegabyte);
                Cache.InsertCacheItem(item);
                _Request(item);
                ApexRemotingTests.WaitFor(() => Cache.CurrentCacheMemoryUsage != 0, 5);

                // InvalidateData unloads the item and returns its memory before the call returns.
                item.InvalidateData();
                Assert.Equal(CacheItemState.Unloaded, item.State);
                Assert.Equal(0L, Cache.CurrentCacheMemoryUsage);

                // The next request loads the data again.
                _Request(item);
                Assert.Equal(2, item.Loads);
                ApexRemotingTests.WaitFor(() => Cache.CurrentCacheMemoryUsage != 0, 5);

                // RemoveCacheItem returns the removed item and closes it; removing the same key
                // again returns null.
                Assert.Same(item, Cache.RemoveCacheItem(item.CacheKey));
                Assert.Equal(CacheItemState.Closed, item.State);
                Assert.Equal(0, Cache.ItemsCount);
                Assert.Equal(0L, Cache.CurrentCacheMemoryUsage);
                Assert.Null(Cache.RemoveCacheItem(item.CacheKey));
            }
            finally
            {
                Cache.Shutdown();
            }
        }

        [Fact]
        public void FailedLoadIsReportedToTheRequester()
        {
            Cache.Initialize();
            try
            {
                var item = new CachedBlock(-1);
                Cache.InsertCacheItem(item);

                var result = _Request(item);

                Assert.Null(result.Item1);
                Assert.IsType<InvalidOperationException>(result.Item2);
                Assert.Equal("storage unreadable", result.Item2.Message);
                // A failed load leaves the item FailedToLoad and adds no memory, and the original
                // exception reaches the requester.
                Assert.Equal(CacheItemState.FailedToLoad, item.State);
                Assert.Equal(0L, Cache.CurrentCacheMemoryUsage);
            }
            finally
            {
                Cache.Shutdown();
            }
        }

        [Fact]
        public void CacheRefusesUseOutsideInitializeAndShutdown()
        {
            Assert.False(Cache.IsInitialized);
            Assert.Throws<CacheNotInitializedException>(() => Cache.InsertCacheItem(new CachedBlock(1)));
            // Shutdown before Initialize throws CacheManagerFailureException, while inserting
            // throws CacheNotInitializedException.
            Assert.Throws<CacheManagerFailureException>(() => Cache.Shutdown());

            // Initialize and Shutdown are counted: only the last Shutdown stops the cache.
            Cache.Initialize();
            Cache.Initialize();
            Cache.Shutdown();
            Assert.True(Cache.IsInitialized);
            Cache.Shutdown();
            Assert.False(Cache.IsInitialized);
        }

        [Fact]
        public void RequestForAnItemNeverInsertedIsRejected()
        {
            Cache.Initialize();
            try
            {
                var stranger = new CachedBlock(1);

                // A request report for an item that was never inserted throws ArgumentException.
                Assert.Throws<ArgumentException>(() => Cache.ReportCacheRequest(stranger, null));
                Assert.Throws<ArgumentNullException>(() => Cache.InsertCacheItem(null));
            }
            finally
            {
                Cache.Shutdown();
            }
        }
    }
}
