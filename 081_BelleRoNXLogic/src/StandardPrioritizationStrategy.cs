using System;
using System.Collections.Generic;
using System.Linq;
using BelleRo.CacheManager;

namespace BelleRo.NX.Logic
{
    /// <summary>
    /// Chooses which cache item loads next: intermediate requests first (last in, first out), then
    /// the queue of the highest-priority hint, with active hints ahead of non-active ones.
    /// </summary>
    internal class StandardPrioritizationStrategy : ICachePrioritizationStrategy
    {
        #region priority comparer class
        /// <summary>
        /// Used to compare two ApplicationHints, and return their relative priority.
        /// </summary>
        private class PriorityComparer : System.Collections.Generic.IComparer<ApplicationHint>
        {
            #region fields
            private readonly Func<CacheRequestType, int> _convertRequestTypeToPriority;
            #endregion

            #region constructors
            public PriorityComparer(Func<CacheRequestType, int> requestTypeToPriorityConverter)
            {
                _convertRequestTypeToPriority = requestTypeToPriorityConverter;
            }
            #endregion

            #region methods

            /// <summary>
            /// Calculates the priority of hint1 compared to hint2
            /// </summary>
            public int Compare(ApplicationHint hint1, ApplicationHint hint2)
            {
                // first compare request types
                int hint1Priority = _convertRequestTypeToPriority.Invoke(hint1.RequestType);
                // A higher converted value means a higher priority, so it sorts earlier and gets
                // -1.
                int hint2Priority = _convertRequestTypeToPriority.Invoke(hint2.RequestType);

                if (hint1Priority > hint2Priority)
                {
                    return -1;
                }
                else if (hint1Priority < hint2Priority)
                {
                    return 1;
                }

                // if request types are the same, use id for sorting so the oldest hint is first
                return hint1.ID - hint2.ID;
            }
            #endregion
        }
        #endregion

        #region ConsumerHintData Nested Class
        /// <summary>
        /// Holds the pending cache item IDs for one hint, in the order they were requested.
        /// </summary>
        private class ConsumerHintData
        {
            #region fields
            private readonly Queue<long> _requestsQueue;
            #endregion

            #region properties
            private int _Revision { get; set; }
            public ApplicationHint Hint { get; private set; }
            public bool IsActive { get; set; }
            #endregion

            #region constructors
            public ConsumerHintData(ApplicationHint hint, bool isActive)
            {
                _Revision = hint.Revision;
                Hint = hint;
                _requestsQueue = new Queue<long>();
                IsActive = isActive;
            }
            #endregion

            #region public methods
            public void Refresh(long cacheItemId)
            {
                // When the hint's Revision has changed since the last request, the queued IDs are
                // dropped, so only requests made under the newest revision are loaded.
                if (_Revision != Hint.Revision)
                {
                    _requestsQueue.Clear();
                    _Revision = Hint.Revision;
                }

                _requestsQueue.Enqueue(cacheItemId);
            }

            public long RemoveAndGetNextId()
            {
                if (_requestsQueue.Count == 0)
                {
                    // -1 means there is nothing to load, the same value GetIdOfNextItemToLoad
                    // returns.
                    return -1;
                }

                return _requestsQueue.Dequeue();
            }

            public bool IsEmpty
            {
                get { return _requestsQueue.Count == 0; }
            }

            public void ClearAll()
            {
                _requestsQueue.Clear();
            }
            #endregion
        }
        #endregion

        #region Constructors
        public StandardPrioritizationStrategy(Func<CacheRequestType, int> requestTypeToPriorityConverter)
        {
            // Without a converter every request type gets priority 0, so hints are ordered by age
            // alone.
            _hintComparer = new PriorityComparer(requestTypeToPriorityConverter ?? _DefaultPriorityConverter);
            _activeHintData =
                new SortedDictionary<ApplicationHint, ConsumerHintData>(_hintComparer);

            _nonActiveHintData =
                new SortedDictionary<ApplicationHint, ConsumerHintData>(_hintComparer);

            _intermediateRequests = new Stack<long>();
            _defaultHint = new ApplicationHint(CacheRequestType.DisplayedImage);
            // The default hint is registered as active and is used for requests that arrive with a
            // null hint.
            RegisterNewHint(_defaultHint, true);
        }

        public StandardPrioritizationStrategy() : this(null)
        {
        }
        #endregion

        #region Construction
        private static int _DefaultPriorityConverter(CacheRequestType requestType)
        {
            return 0;
        }
        #endregion

        #region private fields
        // used to ensure that only one request at a time is processed.
        private readonly object _accessLock = new object();

        private ConsumerHintData _currentConsumerHintData;

        private readonly Stack<long> _intermediateRequests;
        private readonly SortedDictionary<ApplicationHint, ConsumerHintData> _activeHintData;
        private readonly SortedDictionary<ApplicationHint, ConsumerHintData> _nonActiveHintData;
        private readonly PriorityComparer _hintComparer;

        private readonly ApplicationHint _defaultHint;
        #endregion

        #region interface methods & properties

        public void ProcessCacheHint(long cacheItemId, object hint)
        {
            // A null hint is queued under the default hint.
            hint = hint ?? _defaultHint;

            IntermediateHint intermediateHint = hint as IntermediateHint;
            if (intermediateHint != null)
            {
                lock (_accessLock)
                {
                    // Add to intermediate requests
                    _intermediateRequests.Push(cacheItemId);
                }
                return;
            }

            ApplicationHint applicationHint = hint as ApplicationHint;
            if (applicationHint == null)
            {
                throw new System.ArgumentException("Unknown hint object", "hint");
            }

            lock (_accessLock)
            {
                var hintData = _FindHintData(applicationHint);
                if (hintData == null)
                {
                    throw new ArgumentException("The provided hint does not exist in the strategy; Did you forget to call RegisterHint?", "hint");
                }

                hintData.Refresh(cacheItemId);

                // A newly refreshed hint becomes current right away only if it outranks the
                // current one; otherwise it waits until the current queue empties.
                if (_currentConsumerHintData == null || _IsHigherPriority(hintData, _currentConsumerHintData))
                {
                    _currentConsumerHintData = hintData;
                }
            }
        }

        // Determines the priority of hint data relative to another hint data,
        // using all active state, priority (type) and age of request.
        private bool _IsHigherPriority(ConsumerHintData hintData1, ConsumerHintData hintData2)
        {
            // Active state decides before request type and age.
            if (hintData1.IsActive != hintData2.IsActive)
            {
                return hintData1.IsActive;
            }

            int priorityDifference = _hintComparer.Compare(hintData1.Hint, hintData2.Hint);
            return priorityDifference < 0;
        }

        // This returns null if the hint data was not found.
        private ConsumerHintData _FindHintData(ApplicationHint applicationHint)
        {
            ConsumerHintData hintData = null;

            // A hint is in exactly one of the two dictionaries, so the active one is checked first
            // and then the non-active one.
            _activeHintData.TryGetValue(applicationHint, out hintData);
            if (hintData == null)
            {
                _nonActiveHintData.TryGetValue(applicationHint, out hintData);
            }

            return hintData;
        }

        public void RegisterNewHint(ApplicationHint applicationHint, bool isActive)
        {
            // This check runs before the lock is taken.
            if (_FindHintData(applicationHint) != null)
            {
                throw new ArgumentException("The provided hint has already been registered", "applicationHint");
            }

            var hintData = new ConsumerHintData(applicationHint, isActive);

            lock (_accessLock)
            {
                if (isActive)
                {
                    _activeHintData.Add(applicationHint, hintData);
                }
                else
                {
                    _nonActiveHintData.Add(applicationHint, hintData);
                }
            }
        }

        /// <summary>
        /// Registers the cache insertion on the strategy object. Currently this is not being used by
        /// this object.
        /// </summary>
        /// <param name="id">The id of the inserted item.</param>
        public void CacheItemWasInserted(long id)
        {
        }

        /// <summary>
        /// Registers the cache removal on the strategy object. Currently this is not being used by
        /// this object.
        /// </summary>
        /// <param name="id">The id of the removed item.</param>
        public void CacheItemWasRemoved(long id)
        {
        }

        /// <summary>
        /// Registers the cache load on the strategy object. Currently this is not being used by
        /// this object.
        /// </summary>
        /// <param name="id">The id of loaded item.</param>
        public void CacheItemWasLoaded(long id)
        {
        }

        /// <summary>
        /// Registers the cache flush on the strategy object. Currently this is not being used by
        /// this object.
        /// </summary>
        /// <param name="id">The id of the flushed item.</param>
        public void CacheItemWasFlushed(long id)
        {
        }

        public long GetIdOfNextItemToLoad(out object intermediateHint )
        {
            // -1 is returned when every queue is empty.
            long itemToLoad = -1;
            // The caller gets an IntermediateHint, so anything it requests while loading this item
            // goes onto the intermediate stack.
            intermediateHint = new IntermediateHint();

            lock (_accessLock)
            {
                // Return IDs of items requested during processing of previous items first,
                // so as not to "unload" important data.
                if (_intermediateRequests.Count > 0)
                {
                    // If there's an item in the stack return it.
                    itemToLoad = _intermediateRequests.Pop();
                }
                else
                {
                    // If the current hint data is not the highest priority, or it's empty
                    // find next hint (and hince the next data) to update.
                    if (_currentConsumerHintData == null || _currentConsumerHintData.IsEmpty)
                    {
                        // The current hint is kept until its queue is empty, even if a
                        // higher-priority hint has gained requests since then.
                        _ActivateHighestPriorityHintData();
                    }

                    if (_currentConsumerHintData != null)
                    {
                        itemToLoad = _currentConsumerHintData.RemoveAndGetNextId();
                    }
                }
            }

            return itemToLoad;
        }

        /// <summary>
        /// Sets the _currentConsumerHintData to the highest priority ConcurrentConsumerHintData
        /// that is not empty. Will set _currentConsumerHintData to null if no consumers have data.
        /// </summary>
        private void _ActivateHighestPriorityHintData()
        {
            // Cleared first, so it stays null when every queue is empty.
            _currentConsumerHintData = null;

            lock (_accessLock)
            {
                // The dictionaries are sorted by the comparer, so the first non-empty queue found
                // in iteration has the highest priority within its group.
                if (_activeHintData.Count > 0)
                {
                    // Find first non-empty queue in "active" list
                    foreach (var hintData in _activeHintData)
                    {
                        if (!hintData.Value.IsEmpty)
                        {
                            _currentConsumerHintData = hintData.Value;
                            return;
                        }
                    }
                }

                if (_nonActiveHintData.Count > 0)
                {
                    // Find first non-empty queue in "non-active" list
                    foreach (var hintData in _nonActiveHintData)
                    {
                        if (!hintData.Value.IsEmpty)
                        {
                            _currentConsumerHintData = hintData.Value;
                            return;
                        }
                    }
                }
            }
        }

        public void ChangeActiveState(ApplicationHint hint, bool isActive)
        {
            lock (_accessLock)
            {
                // Default hint cannot be switched to "active"
                if (hint == _defaultHint)
                {
                    return;
                }

                var hintData = _FindHintData(hint);
                if (hintData == null)
                {
                    return;
                }

                // The hint is moved between dictionaries before its IsActive flag is updated, so
                // the two always agree inside the lock.
                if (hintData.IsActive && !isActive)
                {
                    // Move from "active" list to "non-active" list
                    _activeHintData.Remove(hint);
                    _nonActiveHintData.Add(hint, hintData);
                }
                else if (!hintData.IsActive && isActive)
                {
                    // Move from "non-active" list to "active" list
                    _nonActiveHintData.Remove(hint);
                    _activeHintData.Add(hint, hintData);
                }
                else
                {
                    // hintData.IsActive is already equal to isActive
                    return;
                }

                _FindHintData(hint).IsActive = isActive;

                // Check if updgraded hint is now higher than the current one and switch if necessary
                if (_currentConsumerHintData == hintData)
                {
                    _ActivateHighestPriorityHintData();
                }
            }
        }

        public long GetIdOfNextItemToFlush()
        {
            // The current implementation doesn't consider a need for flushing
            return -1;
        }

        public void ClearAll()
        {
            lock (_accessLock)
            {
                // Clear "active" hints queues
                foreach (var hintDataEntry in _activeHintData)
                {
                    // Only the queued IDs are removed; registered hints and the intermediate stack
                    // stay.
                    hintDataEntry.Value.ClearAll();
                }

                // Clear "non-active" hints queues
                foreach (var hintDataEntry in _nonActiveHintData)
                {
                    hintDataEntry.Value.ClearAll();
                }
            }
        }

        public void CloseHint(ApplicationHint applicationHint)
        {
            // The default hint is never closed, so null hints always have a queue to go to.
            if (applicationHint == null || applicationHint == _defaultHint)
            {
                return;
            }

            lock (_accessLock)
            {
                // Clear request queue from the hint data
                ConsumerHintData removedHintData = null;
                if (_activeHintData.ContainsKey(applicationHint))
                {
                    removedHintData = _activeHintData[applicationHint];
                    _activeHintData.Remove(applicationHint);
                }
                else if (_nonActiveHintData.ContainsKey(applicationHint))
                {
                    removedHintData = _nonActiveHintData[applicationHint];
                    _nonActiveHintData.Remove(applicationHint);
                }

                // If the closed hint was current, another is chosen so its queue is not drained
                // after closing.
                if (removedHintData != null && _currentConsumerHintData == removedHintData)
                {
                    _ActivateHighestPriorityHintData();
                }
            }
        }
        #endregion

        #region Nested class: IntermediateHint
        private class IntermediateHint
        {
            public IntermediateHint()
            {
            }
        }
        #endregion
    }
}
