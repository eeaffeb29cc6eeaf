/*
 * Tracks registered cache item ids and a first-in, first-out queue of requested ids, with one lock
 * guarding both lists. An id must be inserted before it can be hinted. Removing an id drops it
 * from both lists. Loading takes the queue head, and the strategy never proposes a flush.
 */
using System;
using System.Collections.Generic;

namespace BelleRo.CacheManager
{
    /// <summary>
    /// This is a typical strategy, which may be used for 
    /// example for timeline-managers. Items are loaded
    /// in the sequence of calls to CacheItem's 
    /// <code>RequestAccess</code>-Method.
    /// </summary>
    internal class SimplePrioritizationStrategy : ICachePrioritizationStrategy
    {
        /// <summary>
        /// Pending requests in arrival order; each id appears at most once.
        /// </summary>
        private readonly List<long> _requests;
        private readonly List<long> _itemsInCache;

        /// <summary>
        /// Makes each check-then-update step on the two lists atomic.
        /// </summary>
        private readonly object _accessLock = new object();

        /// <summary>
        /// Default constructor
        /// </summary>
        public SimplePrioritizationStrategy()
        {
            _requests = new List<long>();
            _itemsInCache = new List<long>();
        }


        public void ProcessCacheHint(long cacheItemId, object hint)
        {
            lock (_accessLock)
            {
                // The hint object itself is ignored; only the id matters.
                if (!_itemsInCache.Contains(cacheItemId))
                    throw new ArgumentException("Unknown item-id", "cacheItemId");

                // A repeated hint keeps its first position, e.g. hints 5, 7, 5 give queue [5, 7].
                if (!_requests.Contains(cacheItemId))
                    _requests.Add(cacheItemId);
            }
        }

        public void CacheItemWasInserted(long id)
        {
            lock (_accessLock)
            {
                if (_itemsInCache.Contains(id))
                    throw new ArgumentException("Id already exists", "id");
                _itemsInCache.Add(id);
            }
        }

        public void CacheItemWasRemoved(long id)
        {
            lock (_accessLock)
            {
                if (!_itemsInCache.Contains(id))
                    throw new ArgumentException("Unknown item-id", "id");

                _itemsInCache.Remove(id);
                // Dropping the pending request stops a removed item from being handed out for
                // loading.
                if (_requests.Contains(id))
                    _requests.Remove(id);
            }
        }

        public void CacheItemWasLoaded(long id)
        {
        }

        public void CacheItemWasFlushed(long id)
        {
        }

        public long GetIdOfNextItemToLoad(out object intermediateHint)
        {
            lock (_accessLock)
            {
                intermediateHint = null;
                // An empty queue returns -1.
                if (_requests.Count == 0)
                    return -1;

                long id = _requests[0];
                _requests.RemoveAt(0);
                return id;
            }
        }

        public long GetIdOfNextItemToFlush() { return -1; }
    }
}
