using System;
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using System.Security.Permissions;
using System.Threading;
using BelleRo.StatusOutput;

namespace BelleRo.Hardware
{
    /// <summary>
    /// A class to synchronize the calls to the hardware and Devices inside BelleRo.
    /// This is needed for MM code because most old libraries don't support MTA.
    /// This class must be public for CLR apps.
    /// </summary>
    [SecurityPermission(SecurityAction.Demand, ControlThread = true)]
    public class SingleThreadSynchronizer : SynchronizationContext, IDisposable
    {
        #region Fields

        // Logging object for this class
        private static readonly IStatusLog s_log = StatusOutputManager.GetLoggerByType(typeof(SingleThreadSynchronizer));

        // Static count of the number of threads in this process (or app domain)
        private static int s_threadCount;

        // The single worker thread waits for work in this standard consumer thread
        // to accept a work item.
        private readonly WorkerThread _workerThread;

        // The thread-safe work queue
        private readonly Queue<ThreadWorkItem> _workItemQueue;

        // True if this is already disposed of
        private bool _alreadyDisposed;

        #endregion

        #region Constructors
        /// <summary>
        /// Initializes a new instance of the <see cref="SingleThreadSynchronizer"/> class.
        /// </summary>
        /// <param name="poolName">Name of the thread pool.</param>
        public SingleThreadSynchronizer(string poolName)
        {
            // Keep a handle of "work queued"
            CallQueued = new Semaphore(0, int.MaxValue);

            // Each queued item is matched by one semaphore release, so one wait in GetNext
            // corresponds to one item.
            _workItemQueue = new Queue<ThreadWorkItem>();

            // Create the worker thread
            _workerThread = new WorkerThread(poolName, this);
        }
        #endregion

        /// <summary>
        /// Gets or sets the call queued semaphore flag.
        /// </summary>
        protected Semaphore CallQueued
        {
            get;
            private set;
        }

        /// <summary>
        /// Inserts the work item into the specific queue.
        /// </summary>
        /// <param name="workItem">The work item.</param>
        internal virtual void QueueWorkItem(ThreadWorkItem workItem)
        {
            // Lock the queue and insert the work item
            lock (_workItemQueue)
            {
                // The enqueue and the release happen under the same lock, so the semaphore count
                // never runs ahead of the queued items.
                _workItemQueue.Enqueue(workItem);

                // Increment the semaphore
                CallQueued.Release();
            }
        }

        /// <summary>
        /// Gets a value indicating whether the call queue is empty.
        /// </summary>
        /// <value><c>true</c> if [queue empty]; otherwise, <c>false</c>.</value>
        protected virtual bool QueueEmpty
        {
            get
            {
                // Lock the queue
                lock (_workItemQueue)
                {
                    // Returns true when the queue holds no items.
                    return _workItemQueue.Count > 0 != true;
                }
            }
        }

        /// <summary>
        /// Waits until an item is signalled in the queue and then returns the next
        /// work item to run.  For the worker class.
        /// </summary>
        /// <returns>ThreadWorkItem or NULL if done.</returns>
        internal virtual ThreadWorkItem GetNext()
        {
            // Block until there is work to do.
            CallQueued.WaitOne();

            lock (_workItemQueue)
            {
                if (_workItemQueue.Count == 0)
                {
                    // An empty queue after a wake-up means Close or Abort released the semaphore;
                    // null tells the worker loop to check its end flag.
                    return null;
                }

                // Items are dequeued in arrival order, and the single worker runs them one at a
                // time, so device calls never overlap.
                return _workItemQueue.Dequeue();
            }
        }

        /// <summary>
        /// Closes this instance of the single thread synchronizer.
        /// </summary>
        public void Close()
        {
            // Lets Close run more than once, since Dispose and callers may both call it.
            if (CallQueued.SafeWaitHandle.IsClosed)
            {
                // The semaphore is already closed, so this instance has already been closed or
                // aborted.
                return;
            }

            // Make the thread ready to wakeup, and then exit the queue loop.
            _WakeWorkerForExit();

            // Shutdown the worker thread
            _workerThread.Shutdown();

            // Close the semaphore
            CallQueued.Close();
        }

        /// <summary>
        /// Aborts this instance of the single thread synchronizer.
        /// </summary>
        /// <remarks>
        /// This method needs to be public for the system using this class anyway.
        /// </remarks>
        public void Abort()
        {
            // Make the thread ready to wakeup, and then exit the queue loop...
            // with the thread's abort mechanism.
            _WakeWorkerForExit();

            // Kill the thread with call to abort
            // No need to join the thread here because if we want someone to wait
            // for a complete abort they can just call close or dispose.
            _workerThread._threadObj.Abort();

            // Give the system back the memory used by the semaphore.
            CallQueued.Close();
        }

        /// <summary>
        /// Releases the semaphore so the worker thread wakes up and can end, for Close and Abort.
        /// </summary>
        private void _WakeWorkerForExit()
        {
            // Unit test proved this number to work well.  Release a bunch of times
            // so the thread can see the signal and call the work function to close
            // itself out.
            lock (_workItemQueue)
            {
                CallQueued.Release(int.MaxValue - _workItemQueue.Count);
            }
        }

        /// <summary>
        /// Disposes of this single thread.
        /// </summary>
        public void Dispose()
        {
            Dispose(true);
            // No finalizer is declared here; this call matters only for a derived class that adds
            // one.
            GC.SuppressFinalize(this);
        }

        /// <summary>
        /// Disposes of the specified is disposing.
        /// </summary>
        /// <param name="isDisposing">if set to <c>true</c> [is disposing].</param>
        protected virtual void Dispose(bool isDisposing)
        {
            if (_alreadyDisposed)
            {
                return;
            }

            if (isDisposing)
            {
                // Close joins the worker thread, so Dispose returns only after the thread has
                // ended.
                Close();
            }

            _alreadyDisposed = true;
        }

        /// <summary>
        /// Make a copy of this item.
        /// </summary>
        /// <returns>The synchronization context after the copy has been made.</returns>
        public override SynchronizationContext CreateCopy()
        {
            // Returns the same instance, so every copy sends work to the same worker thread.
            return this;
        }

        /// <summary>
        /// Invokes the delegate that posts the send.
        /// </summary>
        /// <param name="d">The delegate.</param>
        /// <param name="state">The state.</param>
        public override void Post(SendOrPostCallback d, object state)
        {
            // Post blocks just like Send, so callers of Post wait for the work and see its
            // exceptions.
            Send(d, state);
        }

        /// <summary>
        /// Invokes the delegate that was passed in.
        /// </summary>
        /// <param name="d">
        /// The delegate to invoke to get this work done.  The invoked work will be executed on the worker thread
        /// protected by this class.
        /// </param>
        /// <param name="state">The state.</param>
        public override void Send(SendOrPostCallback d, object state)
        {
            // Check to see if we're already running in the STA thread and
            // could just directly call the delegate rather than queueing
            if (Current == this)
            {
                // Call this directly on the already running thread.
                d(state);
            }
            else
            {
                // Create a work item object with the delegate and the state object info.
                var workItem = new ThreadWorkItem(d, state);

                // Queue the work item, which will be pumped out to the STA thread.
                // This will call GetNext() below as the STA thread does the unpacking
                // of the parameterUnit into the object and calls the delegate method.
                QueueWorkItem(workItem);

                // Block until done
                workItem.WaitForCompletion();

                // Now we're running on the thread that called us...throw in this context
                // is the queue thread failed and needs to throw this exception.
                workItem.ThrowOnFailure();
            }
        }

        /// <summary>
        /// Internal class to hold information about our worker/consumer thread.
        /// </summary>
        private class WorkerThread
        {
            /// <summary>
            /// Public only so Abort can reach the thread from the outer class.
            /// </summary>
            public readonly Thread _threadObj;
            private readonly SingleThreadSynchronizer _context;
            private bool _endLoop;

            /// <summary>
            /// Initializes a new instance of the <see cref="WorkerThread"/> class.
            /// </summary>
            /// <param name="name">Thread work name.</param>
            /// <param name="context">The context.</param>
            internal WorkerThread(string name, SingleThreadSynchronizer context)
            {
                _context = context;
                // As a background thread it will not keep the process alive if Close is never
                // called.
                _threadObj = new Thread(_Run) { IsBackground = true, Name = name };

                // Track thread count
                s_threadCount++;
                // The count is changed without locking, so it is only a logging figure when
                // instances are created on several threads.
                s_log.InfoFormat("SingleThreadSynchronizer: Created WorkerThread, thread count = {0}", s_threadCount);

                // The apartment state must be set before Start, or setting it fails.
                _threadObj.SetApartmentState(ApartmentState.STA);

                // Start the thread off and away
                _threadObj.Start();
            }

            /// <summary>
            /// Gets or sets a value indicating whether this <see cref="WorkerThread"/> is in end loop.
            /// </summary>
            /// <value><c>true</c> if end loop; otherwise, <c>false</c>.</value>
            private bool _EndLoop
            {
                get
                {
                    // The lock makes the end flag written by Shutdown visible to the worker loop.
                    lock (this)
                    {
                        return _endLoop;
                    }
                }

                set
                {
                    lock (this)
                    {
                        _endLoop = value;
                    }
                }
            }

            /// <summary>
            /// Runs the thread which sets the synchronization context, checks to see if it
            /// needs to exit, gets the work item, runs the work item and returns to wait.
            /// </summary>
            private void _Run()
            {
                // Bind the synchronization context since this class is derived from
                // synchronizationcontext.
                SynchronizationContext.SetSynchronizationContext(_context);

                // The flag is checked only between items, so an item that is running always
                // finishes before the loop exits.
                while (!_EndLoop)
                {
                    // Blocks here, and wakes either for a queued item or for the shutdown
                    // releases.
                    ThreadWorkItem workItem = _context.GetNext();

                    // The GetNext will potentially return NULL
                    // for shutdown packets to allow this thread
                    // to gracefully end.

                    if (workItem != null)
                    {
                        // Process the control item that passed from the function delegate.
                        workItem.Run();
                    }
                }
            }

            /// <summary>
            /// Shutdowns the work thread.
            /// </summary>
            public void Shutdown()
            {
                // If the thread is not running leave this function as progress has already been
                // made to close the thread.
                if (_threadObj.IsAlive != true)
                {
                    // A thread that has already stopped, for example after Abort, skips the join
                    // and the count decrement.
                    return;
                }

                // The flag is set after Close has released the semaphore, so if the thread sees an
                // empty queue first it waits again for one of the many releases left over.
                _EndLoop = true;

                // Now wait for the thread to finish...caller of Dispose()
                // expects to know that this thread is done.  Join it.
                _threadObj.Join();

                // Track thread count
                s_threadCount--;
                // The count is decremented only after a join, so an aborted thread stays counted.
                s_log.InfoFormat("SingleThreadSynchronizer: Joined WorkerThread, thread count = {0}", s_threadCount);
            }
        }
    }
}
