/*
 * Links arbitrary keys to ManualResetEvent handles so that callers can signal, reset and wait on
 * them by key. One key, given at construction, serves as the abort key, and setting IsAborted to
 * true signals every registered event, which releases all waiters. The wait helpers gather the
 * handles of registered keys through CreateWaitHandler, skipping unknown keys, and then call
 * WaitHandle.WaitAny or WaitAll. The dictionary is read and written without any lock.
 */
using System;
using System.Collections.Generic;
using System.Threading;
using System.Linq;

namespace GALRARIX.CommonComponents
{
    public class EventMap : IDisposable
    {
        //map objects (commands) to events
        private readonly Dictionary<object, EventWaitHandle> _registeredEvents;
        /// <summary>
        /// This key must itself be registered through RegisterObjectEvent before the abort-aware
        /// WaitOne can watch it.
        /// </summary>
        private readonly object _abortObject;

        private bool _aborted; 
        public bool IsAborted
        {
            get { return _aborted; }
            // Setting the flag to false only records it; events that were already signaled stay
            // set until they are reset.
            set
            {
                _aborted = value;
                if (_aborted)
                    SignalAll();
            }
        }

        public EventMap(object abortObject)
        {
            _registeredEvents = new Dictionary<object, EventWaitHandle>();
            _aborted = false;
            _abortObject = abortObject;
        }

        public IEnumerable<object> GetRegisteredObjects()
        {
            // Leaves out the abort key so that WaitAll(int) does not block on the abort event.
            return _registeredEvents.Keys.Where(x => x != _abortObject);
        }

        public ManualResetEvent RegisterObjectEvent(object command)
        {
            EventWaitHandle eventObject;
            // Registering a key again returns the same handle after resetting it, so anyone
            // waiting on it stays blocked until the next Set.
            if (_registeredEvents.TryGetValue(command,out eventObject))
            {
                eventObject.Reset();
                return eventObject as ManualResetEvent;
            }

            // This is a manual-reset event: once set, it stays set and releases every waiter until
            // Reset is called.
            eventObject = new ManualResetEvent(false);
            _registeredEvents.Add(command, eventObject);
            return eventObject as ManualResetEvent;
        }

        public ManualResetEvent GetObjectEvent(object command)
        {
            EventWaitHandle eventObject;
            if (_registeredEvents.TryGetValue(command, out eventObject))
            {
                return eventObject as ManualResetEvent; 
            }

            return null;
        }

        public bool UnregisterObjectEvent(object command)
        {
            return _registeredEvents.Remove(command);
        }

        public void UnregisterAll()
        {
            // Only removes the map entries; the handles are neither set nor closed, so threads
            // already waiting on them stay blocked unless something else sets them.
            _registeredEvents.Clear();
        }

        public void SignalAll()
        {
            foreach (var pair in _registeredEvents)
            {
                if (pair.Value != null)
                    pair.Value.Set();
            }
        }

        public void ResetAll()
        {
            foreach (var pair in _registeredEvents)
            {
                if (pair.Value != null)
                    pair.Value.Reset();
            }
        }

        public bool ResetObjectEvent(object command)
        {
            EventWaitHandle eventObject;
            if (_registeredEvents.TryGetValue(command, out eventObject))
            {
                if (eventObject != null) 
                {
                    eventObject.Reset();
                    return true;
                }
            }

            return false;
        }

        public bool SetObjectEvent(object command)
        {
            EventWaitHandle eventObject;
            if (_registeredEvents.TryGetValue(command, out eventObject))
            {
                if (eventObject != null)
                {
                    eventObject.Set();
                    return true;
                }
            }

            return false;
        }

        public bool WaitOne(object command, int milliseconds)
        {
            EventWaitHandle eventObject;
            if (_registeredEvents.TryGetValue(command, out eventObject))
            {
                // Returns false both for an unknown key and for a timeout.
                return eventObject != null ? eventObject.WaitOne(milliseconds) : false;
            }

            return false;
        }

        public bool WaitOne(object command, int milliseconds, bool breakOnAbort)
        {
            if (!breakOnAbort)
                return WaitOne(command, milliseconds);

            List<object> returnedCollection;
            // The order matters: the command is at index 0 and the abort key at index 1, so a
            // WaitAny result of 1 means abort. If the command is not registered, the abort handle
            // moves to index 0, and a signal on it returns true.
            var collection = new List<object> { command, _abortObject };
            var waitHandles = CreateWaitHandler(collection,out returnedCollection);
            // When neither key is registered there is nothing to wait on, and the method returns
            // true at once.
            if (waitHandles == null)
                return true;

            // WaitAny reports the lowest index among the handles already set, so when both are set
            // the command wins.
            var result = WaitHandle.WaitAny(waitHandles, milliseconds);
            if (result == WaitHandle.WaitTimeout || result == 1) //this means abort signal came first
                return false;

            return true;
        }

        public int WaitAny(List<object> command, int millisecond)
        {
            List<object> returnObjectCollection;
            var waitHandles = CreateWaitHandler(command, out returnObjectCollection);
            if (waitHandles == null)
                return -1;

            var result = WaitHandle.WaitAny(waitHandles, millisecond);
            if (result != WaitHandle.WaitTimeout)
            {
                // result indexes the filtered list, so it is mapped back to the caller's list. For
                // example, with keys [a, b, c] and b unregistered, the handles are for a and c,
                // and a result of 1 becomes index 2.
                return command.IndexOf(returnObjectCollection[result]);
            }

            return -1;
        }

        private WaitHandle[] CreateWaitHandler(IEnumerable<object> commands,out List<object> objectCollection)
        {
            var eventCollection = new List<EventWaitHandle>();
            // Built in step with eventCollection, so position i in the handle array belongs to the
            // key at position i here.
            objectCollection = new List<object>();
            foreach (var command in commands)
            {
                EventWaitHandle eventObject;
                if (_registeredEvents.TryGetValue(command, out eventObject))
                {
                    if (eventObject != null)
                    {
                        eventCollection.Add(eventObject);
                        objectCollection.Add(command);
                    }
                }
            }

            // Null means no listed key has a handle; each caller chooses what to return in that
            // case.
            if (eventCollection.Count == 0)
                return null;

            var waitHandles = new WaitHandle[eventCollection.Count];
            for (int i = 0; i < eventCollection.Count; i++)
            {
                waitHandles[i] = eventCollection[i];
            }

            return waitHandles;
        }

        public bool WaitAll(List<object> command, int millisecond)
        {
            List<object> returnObjectCollection;
            var waitHandles = CreateWaitHandler(command, out returnObjectCollection);
            if (waitHandles == null)
                return true;

            // Passing the same key twice produces duplicate handles, which WaitHandle.WaitAll
            // rejects with an exception.
            return WaitHandle.WaitAll(waitHandles, millisecond);
        }

        public bool WaitAll(int millisecond)
        {
            List<object> returnObjectCollection;
            var waitHandles = CreateWaitHandler(GetRegisteredObjects(), out returnObjectCollection);
            if (waitHandles == null)
                return true;

            return WaitHandle.WaitAll(waitHandles, millisecond);
        }

        public void Dispose()
        {
            // Resets the handles but does not close them, and it leaves the abort flag unchanged.
            ResetAll();
            _registeredEvents.Clear();
        }
    }
}
