using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using System.Threading;
using System.Threading.Tasks;
using BelleRo.StatusOutput;
using BelleRo.Utilities.BaseTypes;
using AppContext = BelleRo.Utilities.BaseTypes.AppContext;

namespace BelleRo.Utilities.Core
{
    /// <summary>
    /// Queues jobs onto a single serialized thread which allow the caller to not block.
    /// </summary>
    /// <remarks>If jobs are not serialized, tasks may throw the exception
    /// 	System.InvalidOperationException - Error: NotOnCurrentThread: AppContext.BeginInvokeCommand,
    /// 	base class System_Core!System.Threading.SynchronizationContext,
    /// 	derived class System_Windows_Threading!System.Windows.Threading.DispatcherSynchronizationContext.</remarks>
    [SuppressMessage("Microsoft.Design", "CA1001:TypesThatOwnDisposableFieldsShouldBeDisposable")]
    public class BackgroundJobSerializer
    {
        private static readonly IStatusLog s_log = StatusOutputManager.GetLoggerByType(typeof(BackgroundJobSerializer));

        private readonly object _serializerLock = new object();
        private readonly BlockingCollection<JobItem> _jobQueue = new BlockingCollection<JobItem>();

        private Task _runJobQueueTask;
        private int _jobCount;

        [SuppressMessage("Microsoft.Design", "CA1031:DoNotCatchGeneralExceptionTypes")]
        private static void _RunJob(JobItem job)
        {
            Exception jobException = null;
            if (job._doWorkCallback != null)
            {
                try
                {
                    job._doWorkCallback(job._state);
                }
                catch (OperationCanceledException exception)
                {
                    // A cancelled job is not an error: the completion gets null and the queue goes on.
                    ExceptionReporter.Reporter.HandleException(exception, ExceptionStatus.Ignore);
                }
                catch (Exception exception)
                {
                    ExceptionReporter.Reporter.HandleException(exception, ExceptionStatus.Ignore);
                    jobException = exception;
                }
            }

            if (job._completionCallback != null)
            {
                try
                {
                    // Completion is posted to the application context, so it runs there and does
                    // not block the queue thread.
                    AppContext.SynchronizationContext.Post(
                        o => job._completionCallback(o as Exception), jobException);
                }
                catch (Exception e)
                {
                    ExceptionReporter.Reporter.HandleException(e, ExceptionStatus.Ignore);
                    s_log.Error("Failed to post a callback");    
                }
            }
        }

        /// <summary>
        /// A single long-running consumer, so jobs run one at a time in the order they were added.
        /// </summary>
        private void _HandleJobQueueTask(object taskState)
        {
            var queue = taskState as IEnumerable<JobItem>;
            if (queue == null) return;
            foreach (var item in queue)
            {
                try
                {
                    _RunJob(item);
                }
                finally
                {
                    // The count is decremented even when _RunJob throws, so only jobs that were
                    // never run keep IsBusy true.
                    Interlocked.Decrement(ref _jobCount);
                }
            }
        }

        /// <summary>
        /// Begins the execution of an action.
        /// </summary>
        /// <param name="doWorkCallback">Callback to a routine to be executed.</param>
        /// <param name="jobCompletionCallback">Callback when the job completion is computed.</param>
        public void QueueJob(Action<object> doWorkCallback, Action<Exception> jobCompletionCallback)
        {
            QueueJob(doWorkCallback, jobCompletionCallback, null);
        }

        /// <summary>
        /// Begins the execution of an action.
        /// </summary>
        /// <param name="doWorkCallback">Callback to a routine to be executed.</param>
        /// <param name="jobCompletionCallback">Callback when the job completion is computed.</param>
        /// <param name="state">An object argument that is passed to the <paramref name="doWorkCallback"/>.</param>
        public void QueueJob(Action<object> doWorkCallback, Action<Exception> jobCompletionCallback, object state)
        {
            // The count is raised before the item is added to the queue, so IsBusy is already true
            // by the time the consumer can take the item.
            Interlocked.Increment(ref _jobCount);
            var item = new JobItem();
            lock (_serializerLock)
            {
                // Starts the task that runs the queued jobs on a sepearte thread.
                item._doWorkCallback = doWorkCallback;
                item._completionCallback = jobCompletionCallback;
                item._state = state;

                // The consumer is created lazily, only once, under the lock. Two first calls
                // therefore cannot start two consumers.
                if (_runJobQueueTask == null)
                {
                    _runJobQueueTask = Task.Factory.StartNew(
                        _HandleJobQueueTask,
                        _jobQueue.GetConsumingEnumerable(),
                        TaskCreationOptions.LongRunning);
                }
            }

            _jobQueue.Add(item);
        }

        /// <summary>
        /// Returns true if the queue is busy processing a job.
        /// </summary>
        /// <remarks><para>Unlike <see cref="BackgroundJobRunner"/>, there is not a task for each job.
        /// Instead, the queue has a single thread that runs against a queue of jobs. Consequently, this property
        /// is based on the number of jobs incomplete.</para>
        /// <para>Robust use of this feature requires that jobs do not start new jobs, as the count of incomplete tasks
        /// would then incorrectly be higher.</para></remarks>
        public bool IsBusy
        {
            // True while any queued job has not finished. This includes jobs that are still
            // waiting in the queue.
            get { return _jobCount > 0; }
        }

        /// <summary>
        /// Waits for up to the <paramref name="timeout"/> interval for all jobs to complete. You would call this method
        /// for example when you close a workspace and need to assure that a save job is completed prior to
        /// changing workspaces.
        /// </summary>
        /// <param name="timeout">Timeout time in milliseconds.</param>
        /// <returns>True if all jobs complete, false if they timedout.</returns>
        public bool RunToCompletion(int timeout)
        {
            // Spin-waits on the count; it does not pump the UI context, so posted completions may
            // still be pending after this returns.
            return SpinWait.SpinUntil(() => !IsBusy, timeout);
        }

        private struct JobItem
        {
            public Action<object> _doWorkCallback;
            public Action<Exception> _completionCallback;
            public object _state;
        }
    }
}
