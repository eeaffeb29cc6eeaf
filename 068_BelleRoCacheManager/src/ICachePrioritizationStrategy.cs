namespace BelleRo.CacheManager
{
    /// <summary>
    /// Decides the order in which the cache loads and flushes its items. The cache tells the
    /// strategy about every insert, request, load, flush and removal; -1 (Cache.InvalidKey) means
    /// no item.
    /// </summary>
    public interface ICachePrioritizationStrategy
    {
        void ProcessCacheHint(long cacheItemId, object hint);

        void CacheItemWasInserted(long id);

        void CacheItemWasRemoved(long id);

        void CacheItemWasLoaded(long id);

        void CacheItemWasFlushed(long id);

        long GetIdOfNextItemToLoad(out object intermediateHint);

        long GetIdOfNextItemToFlush();
    }
}
