/*
 * Counts completion reports from a set number of workers and signals a ManualResetEvent once all
 * of them have reported or any one reports a failure. Waiters block on Complete; Reset rearms the
 * event and the counter for another round with the same count or a new one.
 */
using System.Threading;

namespace GALRARIX.CommonComponents.ThreadSynchronization
{
    public class ThreadSynchronization
    {
        ManualResetEvent _complete;
        int _events;
        int _counter = 0;
        readonly object _lockObject = new object();

        /// <summary>
        /// With a count of zero or less, the first OnEvent sets Complete.
        /// </summary>
        public ThreadSynchronization(int eventsCount)
        {
            _complete = new ManualResetEvent(false);
            Reset(eventsCount);
            IsFail = false;
        }

        public bool IsFail { get; private set; }
        public bool ContinueIfFail { get; set; }

        public void OnEvent(bool fail)
        {
            lock (_lockObject)
            {
                // Example: with 3 events, the third successful call sets Complete; a failing first
                // call sets it at once, and the event stays set until Reset.
                _counter ++;
                if (fail)
                {
                    IsFail = true;
                }
                if (IsFail || _counter >= _events)
                {
                    _complete.Set();
                }
            }
        }

        public void Reset()
        {
            Reset(_events);
        }

        public void Reset( int nEvents )
        {
            lock (_lockObject)
            {
                // Reset switches ContinueIfFail back on, undoing
                // ObjectThreadPoolBase.StopAllThreads.
                ContinueIfFail = true;
                IsFail = false;
                _complete.Reset();
                _events = nEvents;
                _counter = 0;
            }
        }

        public ManualResetEvent Complete
        {
            get
            {
                return _complete;
            }
            protected set
            {
                _complete = value;
            }

        }
    }
}
