/*
 * Wraps an already available value as an IAsyncResult that is complete from the moment it is
 * built, so Begin/End callers finish at once. The constructor runs the callback synchronously, End
 * hands back the stored value once, and a wait handle exists only if something asks for it.
 */
using System;
using System.Threading;

namespace GALRARIX.Workflow
{
    /// <summary>
    /// Async results base for workflow host
    /// </summary>
    public class CompletedAsyncResult<T> : IAsyncResult
    {
        private readonly T _data;

        private readonly AsyncCallback _callback;

        private bool _endCalled;

        /// <summary>
        /// Created lazily by AsyncWaitHandle; volatile so the unlocked null check sees a handle
        /// published under the lock.
        /// </summary>
        private volatile ManualResetEvent _manualResetEvent;

        object ThisLock { get; }

        public CompletedAsyncResult(T data, AsyncCallback callback, object state)
        {
            _callback = callback;
            AsyncState = state;
            ThisLock = new object();
            _data = data;
            CompletedSynchronously = true;
            IsCompleted = true;

            if (_callback != null)
            {
                try
                {
                    // Runs on the constructing thread after both completion flags are set, so the
                    // callback may call End right away and get the value.
                    _callback(this);
                }
                catch (Exception e)
                {
                    throw new InvalidProgramException("Async callback threw an Exception", e);
                }
            }
        }

        public static T End(IAsyncResult result)
        {
            if (result == null)
            {
                throw new ArgumentNullException("result");
            }

            var completed = result as CompletedAsyncResult<T>;

            if (!(result is CompletedAsyncResult<T>))
            {
                throw new ArgumentException("Invalid AsyncResult", "result");
            }

            // A second End on the same result throws here, since the handle may already have been
            // closed by the first.
            if (completed._endCalled)
            {
                throw new InvalidOperationException("AsyncResult already ended");
            }

            completed._endCalled = true;
            completed._manualResetEvent?.Close();

            return completed._data;
        }

        public object AsyncState { get; }

        public WaitHandle AsyncWaitHandle
        {
            get
            {
                if (_manualResetEvent == null)
                {
                    lock (ThisLock)
                    {
                        if (_manualResetEvent == null)
                        {
                            // Created signaled because IsCompleted is already true, so any wait on
                            // it returns immediately.
                            _manualResetEvent = new ManualResetEvent(IsCompleted);
                        }
                    }
                }

                return _manualResetEvent;
            }
        }

        public bool CompletedSynchronously { get; private set; }

        public bool IsCompleted { get; private set; }
    }
}
