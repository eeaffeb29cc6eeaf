/*
 * Runs queued work items one at a time, each on a background delegate call, driven by a
 * System.Timers.Timer. A tick calls ExecuteNext, which under the lock dequeues the next non-null
 * item and starts its Execute with BeginInvoke; EndAsync collects the result, records any error,
 * clears the executing flag and moves straight on to the next item, so the timer mostly restarts
 * an idle queue. When the queue drains, the timer stops and Complete is raised. Start must come
 * before Add or Stop, because both use the timer.
 */
using System;
using System.Collections.Generic;
using System.Runtime.Remoting.Messaging;
using System.Threading;
using System.Timers;
using GALRARIX.CommonComponents.ErrorHandling;
using Timer = System.Timers.Timer;

namespace GALRARIX.CommonComponents
{
    public delegate void QueueComplete(object sender);

    public interface IThreadedQueue
    {
        void Start(double timerInterval);
        void Stop();
        void Add(AThreadedQueueObject queueObject);
        event QueueComplete Complete;
        int Count();
    }

    public class ThreadedQueue : ErrorHandlingImp, IThreadedQueue, IDisposable
    {
        /// <summary>
        /// QueueComplete delegate
        /// </summary>
        public event QueueComplete Complete;

        /// <summary>
        /// _lockObject
        /// </summary>
        readonly object _lockObject = new object();

        /// <summary>
        /// _queue
        /// </summary>
        readonly Queue<AThreadedQueueObject> _queue = new Queue<AThreadedQueueObject>();

        private Timer _timer;
        /// <summary>
        /// EndAsync reads this item's LastError, so it stays set until the callback has finished.
        /// </summary>
        private AThreadedQueueObject _currentQueueObject;
        private bool _running;
        /// <summary>
        /// Set once the drained queue has raised Complete, so later ticks on an empty queue do not
        /// raise it again; Add clears it.
        /// </summary>
        private bool _queueEmpty;
        /// <summary>
        /// True from BeginInvoke until EndAsync, which keeps at most one item running at a time.
        /// </summary>
        private bool _executing;

        /// <summary>
        /// Start the Queue
        /// </summary>
        /// <param name="timerInterval">
        /// System.Timers.Timer Interval
        /// </param>
        public void Start(double timerInterval)
        {
            // A second Start only changes the interval and restarts the timer; the tick handler is
            // attached once.
            if (_timer == null)
            {
                _timer = new Timer();
                _timer.Elapsed += _timer_Elapsed;
                _running = true;
            }
            _timer.Interval = timerInterval;
            _timer.Start();
        }

        /// <summary>
        /// Timer Elapsed Event Method
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        void _timer_Elapsed(object sender, ElapsedEventArgs e)
        {
            // This check is outside the lock, so a tick can race with EndAsync. ExecuteNext repeats
            // the check under the lock before dequeuing.
            if (!_executing)
            {
                ExecuteNext();
            }
        }

        /// <summary>
        /// ExecuteNext
        /// </summary>
        private void ExecuteNext()
        {
            lock (_lockObject)
            {
                if (_executing)
                {
                    return;
                }
                if (_queue.Count == 0)
                {
                    if (!_queueEmpty)
                    {
                        _queueEmpty = true;
                        _timer.Stop();
                        // Complete is raised while the lock is held, and the lock is reentrant, so
                        // a handler that calls Add on this thread does not block.
                        _running = false;
                        if (Complete != null)
                        {
                            Complete(this);
                        }
                    }
                    return;
                }
                _currentQueueObject = _queue.Dequeue();
                // Null entries are skipped; if only nulls were left, the method returns with the
                // queue empty and a later tick raises Complete.
                while (_currentQueueObject == null && _queue.Count > 0)
                {
                    _currentQueueObject = _queue.Dequeue();
                }
                if (_currentQueueObject == null)
                {
                    return;
                }
                _executing = true;
                AsyncExecutable asyncExecutable = null;
                // BeginInvoke runs Execute on a thread-pool thread and calls EndAsync when it
                // finishes.
                asyncExecutable = _currentQueueObject.Execute;
                //Start the async execution
                asyncExecutable.BeginInvoke(EndAsync, null);
            }
        }

        /// <summary>
        /// Async call back
        /// </summary>
        /// <param name="ar"></param>
        private void EndAsync(IAsyncResult ar)
        {
            lock (_lockObject)
            {
                // The AsyncResult gives back the delegate, so EndInvoke can return Execute's
                // result or rethrow its exception.
                var result = (AsyncResult)ar;
                var ae = (AsyncExecutable)result.AsyncDelegate;
                try
                {
                    var err = ae.EndInvoke(ar);
                    // A nonzero return counts as failure and the item's LastError is copied; a
                    // thrown exception is stored as ExecutionError.
                    if (err != 0)
                    {
                        SetLastError(_currentQueueObject.LastError);
                    }
                }
                catch (Exception ex)
                {
                    base.SetLastError(ErrorCommon.ExecutionError, ex, false);
                }
                _currentQueueObject = null;
                _executing = false;
            }
            // Called outside the lock; the next item starts at once without waiting for a timer
            // tick.
            ExecuteNext();
        }

        public void Stop()
        {
            lock (_lockObject)
            {
                // Pending items are dropped but a running item is not cancelled; its EndAsync
                // still calls ExecuteNext, which finds the queue empty and may raise Complete.
                _running = false;
                _timer.Stop();
                _queue.Clear();
            }
        }

        /// <summary>
        /// Add: Add and object into the Queue
        /// </summary>
        /// <param name="queueObject">The object to be added to the Queue (AThreadedQueueObject)</param>
        public void Add(AThreadedQueueObject queueObject)
        {
            lock (_lockObject)
            {
                _queueEmpty = false;
                // After the queue drained, _running is false, so Add restarts the timer and the
                // next tick picks up the item.
                if (!_running)
                {
                    _timer.Start();
                }
                _queue.Enqueue(queueObject);
            }
        }

        /// <summary>
        /// Count: get number of objects in the Queue
        /// </summary>
        /// <returns>Count as Int</returns>
        public int Count()
        {
            // Read without the lock, so the value may be stale while items are being added or
            // dequeued.
            return _queue.Count;
        }

        public void Dispose()
        {
            if (_timer != null)
            {
                // Stops ticks from reaching ExecuteNext; an item already running still finishes
                // through EndAsync.
                _timer.Elapsed -= _timer_Elapsed;
            }
        }

    }
}
