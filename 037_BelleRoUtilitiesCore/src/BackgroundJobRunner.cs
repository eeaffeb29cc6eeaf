using System;
using System.ComponentModel;
using System.Diagnostics.CodeAnalysis;
using System.Globalization;
using System.Threading;
using BelleRo.ErrorHandling;
using BelleRo.Globals;
using BelleRo.StatusOutput;
using BelleRo.Utilities.BaseTypes;
using AppContext = BelleRo.Utilities.BaseTypes.AppContext;

namespace BelleRo.Utilities.Core
{
    /// <summary>
    /// A class that encapsulates a worker thread in support of a job.
    /// </summary>
    /// <remarks>This class facilitates the development of background jobs that are run on threads external
    /// to the user interface, thereby allowing the interface to remain responsive during long process
    /// operations. The instances are referred to in this document as a "Runner".
    /// This class has nearly the same functionality as the .Net library <see cref="BackgroundWorker"/> class, extended
    /// in the following ways:
    /// 	<list type="bullet">
    /// 		<item>
    /// 			<term>Uses ThreadPool threads.</term>
    /// 			<description>A job borrows a thread from the ThreadPool, so it should hold the thread
    /// 			only for a duration of time that is not deemed intrusive for the application as a whole.
    /// 			A Runner executes one job at a time; starting a job while another is in process fails.
    /// 			Completion is reported on the context that started the job.</description>
    /// 		</item>
    /// 		<item>
    /// 			<term>To halt jobs.</term>
    /// 			<description>All jobs must rely on <see cref="CancellationPending"/> to be true in order to cancel a job,
    /// 				and check this flag regularly, or make regular calls to <see cref="ReportAlive()"/>.
    /// 				If the job does not comply, the thread may continue its execution indefinitely.</description>
    /// 		</item>
    /// 		<item>
    /// 			<term>Supports the <see cref="CancellationPending"/> pattern as well as the
    /// 			<see cref="Thread.Abort()"/> method.</term>
    /// 			<description>The Thread.Abort() method is used only as a last resort, when a job does not
    /// 			respond to <see cref="CancellationPending"/>.</description>
    /// 		</item>
    /// 	</list></remarks>
    public class BackgroundJobRunner
    {
        private const string _resourceFacilityName = "Background Job Runner";
        private const int ForceAbortTimeInMsec = 250;
        private const int CancelThreadDelayInMsec = 10;
        private readonly object _asyncThreadLock = new object();
        private AsyncOperation _asyncOperation;
        private Thread _asyncThread;
        private Action<object, DoWorkEventArgs> _runJobAction;
        private Action<object, RunWorkerCompletedEventArgs> _completedJobAction;

        private static readonly NotificationHelper s_notificationHelper = new NotificationHelper(_resourceFacilityName);

        private static readonly IStatusLog s_log = StatusOutputManager.GetLoggerByType(typeof(BackgroundJobRunner));

        internal BackgroundJobRunner(int jobId, string displayName)
        {
            DisplayName = displayName;
            JobId = jobId;
            LastActiveNotificationTime = DateTime.Now;
        }

        internal DateTime LastActiveNotificationTime { get; private set; }

        public int JobId { get; private set; }

        /// <summary>
        /// Returns -1 when no job thread is recorded, both before the first job and once a job has
        /// finished.
        /// </summary>
        public int CurrentThreadId
        {
            get
            {
                var currentThreadId = -1;
                lock (_asyncThreadLock)
                {
                    if (_asyncThread != null)
                        currentThreadId = _asyncThread.ManagedThreadId;
                }

                return currentThreadId;
            }
        }

        public string DisplayName { get; private set; }

        /// <summary>
        /// Gets a flag indicating if the job should be cancelled as soon as possible.
        /// </summary>
        public bool CancellationPending { get; private set; }

        /// <summary>
        /// Gets a flag indicating that the job is currently running.
        /// </summary>
        public bool IsBusy { get; private set; }

        /// <summary>
        /// Runs the job on the ThreadPool.
        /// </summary>
        /// <param name="argument">An object to pass to the Run job method.</param>
        [SuppressMessage(
            "Microsoft.Design", "CA1031:DoNotCatchGeneralExceptionTypes",
            Justification = "The general Exception must be caught on the separate thread."
            )]
        private void _JobThreadStart(object argument)
        {
            // Recorded so ForceAbortJob and CurrentThreadId can reach the pool thread. It is set
            // before the tracking call and the job run, so an abort issued during the job finds a
            // thread to abort.
            _asyncThread = Thread.CurrentThread;
            if (_asyncThread.Name == null)
                _asyncThread.Name = "Job" + JobId;
            object result = null;
            Exception error = null;
            bool cancelled = false;
            bool threadLockAcquired = false;
            try
            {
                try
                {
                    ThreadManager.StartTrackingJob(this);
                    var e = new DoWorkEventArgs(argument);
                    if (_runJobAction != null)
                        _runJobAction(this, e);

                    if (e.Cancel)
                        cancelled = true;
                    else
                        result = e.Result;

                    lock (_asyncThreadLock)
                        _asyncThread = null;
                }
                catch (ThreadAbortException e)
                {
                    // There is a try/finally block following, so this exception percolates later.
                    ExceptionReporter.Reporter.HandleException(e, ExceptionStatus.Ignore);
                    s_log.DebugFormat("ThreadAbortException caught, source={0}", e.Source);
                    var state = e.ExceptionState as string;
                    // Only an abort raised by ForceAbortJob, which passes DisplayName as the
                    // state, is reset. Any other abort keeps unwinding, so the thread can still be
                    // torn down by the runtime.
                    if (state == DisplayName)
                        Thread.ResetAbort();
                    error = e;
                }
                catch (Exception ex)
                {
                    ExceptionReporter.Reporter.HandleException(ex, ExceptionStatus.Ignore);
                    error = ex;
                }
                finally
                {
                    // This is a timed try rather than a plain lock, so the completion post still
                    // happens when the lock cannot be had within 2000 ms. That can occur if
                    // ForceAbortJob is holding the lock while it aborts this thread.
                    threadLockAcquired = Monitor.TryEnter(_asyncThreadLock, 2000);
                    s_log.Info("Job exiting - finally clause");
                    var completedArgument = new RunWorkerCompletedEventArgs(result, error, cancelled);
                    s_log.Info("Job exiting - Posting OperationCompleted");
                    // Completion is always posted, whether the job succeeded, failed, was
                    // cancelled or was aborted, so IsBusy is always cleared on the starting
                    // context. Without this post, waiters would spin until they time out.
                    _asyncOperation.PostOperationCompleted(_AsyncJobCompleted, completedArgument);
                    s_log.Info("Job exiting - setting thread to null");
                    // This runs with or without the lock so that a late ForceAbortJob finds no
                    // thread and does not abort a pool thread that has moved on.
                    _asyncThread = null;
                    if (threadLockAcquired)
                        Monitor.Exit(_asyncThreadLock);
                    s_log.Info("End of Job exiting - finally clause");
                }

                if (!threadLockAcquired)
                {
                    // If the lock was not acquired, wait to allow the thread to exit (without waiting
                    // for Abort() trap to unwind.
                    Thread.Sleep(20);
                }
            }
            catch (ThreadAbortException ex)
            {
                ExceptionReporter.Reporter.HandleException(ex, ExceptionStatus.Ignore);
                var state = ex.ExceptionState as string;
                s_log.DebugFormat("ThreadAbortException caught, source={0}, state={1}", ex.Source,
                                  state ?? "Null");
                if (state == DisplayName)
                    Thread.ResetAbort();
            }
        }

        /// <summary>
        /// Runs on the context captured in BeginJob. IsBusy and CancellationPending are cleared
        /// before the handler runs, so the handler may start the next job on this runner.
        /// </summary>
        private void _AsyncJobCompleted(object arg)
        {
            IsBusy = false;
            CancellationPending = false;
            try
            {
                s_log.Info("Job exiting - Running Job Completed");
                var handler = _completedJobAction;
                // Both callbacks are dropped so that a finished job does not keep its delegates,
                // or the objects they capture, alive.
                _runJobAction = null;
                _completedJobAction = null;
                if (handler != null)
                    handler(this, (RunWorkerCompletedEventArgs) arg);
            }
            finally
            {
                // Tracking always stops, even if the completion handler throws.
                ThreadManager.StopTrackingJob(this);
            }
        }

        /// <summary>
        /// Records that the job is still active.
        /// </summary>
        public void ReportAlive()
        {
            LastActiveNotificationTime = DateTime.Now;
        }

        /// <summary>
        /// Initiates execution of a background job.
        /// </summary>
        /// <remarks>The method returns immediately. All job execution occurs on a ThreadPool thread.</remarks>
        /// <param name="runJobAction">A method that actually executes the job.</param>
        /// <param name="completedJobAction">The job completion action.</param>
        public void BeginJob(Action<object, DoWorkEventArgs> runJobAction,
                             Action<object, RunWorkerCompletedEventArgs> completedJobAction)
        {
            BeginJob(runJobAction, completedJobAction, null);
        }

        /// <summary>
        /// Initiates execution of a background job with an argument.
        /// </summary>
        /// <remarks>The method returns immediately. All job execution occurs on a ThreadPool thread.</remarks>
        /// <param name="runJobAction">A method that actually executes the job.</param>
        /// <param name="completedJobAction">The job completion action.</param>
        /// <param name="argument">An object to pass to the Run job method.</param>
        public void BeginJob(Action<object, DoWorkEventArgs> runJobAction,
                             Action<object, RunWorkerCompletedEventArgs> completedJobAction,
                             object argument)
        {
            int workerThreads;
            int completionPortThreads;
            ThreadPool.GetAvailableThreads(out workerThreads, out completionPortThreads);
            s_log.DebugFormat("Background Job Runner: Available worker threads: {0}, available async threads {1}",
                              workerThreads, completionPortThreads);
            // When ThreadManager is not initialized, the call is a silent no-op: no job runs and
            // the completion action is never called.
            if (ThreadManager.IsInitialized)
            {
                s_log.DebugFormat("Starting job '{0}'", DisplayName);
                // IsBusy is not checked and set under a lock, so callers on different threads can
                // race past this test.
                if (IsBusy)
                    throw new ThreadManagerFailureException("A job is already in process");
                IsBusy = true;
                CancellationPending = false;
                _runJobAction = runJobAction;
                _completedJobAction = completedJobAction;
                // Captures the caller's synchronization context, so completion comes back on that
                // context.
                _asyncOperation = AsyncOperationManager.CreateOperation(null);
                Action<object> doWork = _JobThreadStart;
                // A delegate BeginInvoke runs _JobThreadStart on a ThreadPool thread. Its
                // IAsyncResult is dropped, and the job reports its result only through completion.
                doWork.BeginInvoke(argument, null, null);
            }
        }

        /// <summary>
        /// Sets this <see cref="BackgroundJobRunner"/>'s <see cref="CancellationPending"/> flag to true, meaning
        /// that the job is requested to cancel as soon as possible.
        /// </summary>
        public void BeginCancelJob()
        {
            CancellationPending = true;
        }

        /// <summary>
        /// Begin the process of cancelling the job, then wait for <paramref name="timeoutInMsec"/>
        /// for the job to exit.
        /// </summary>
        /// <param name="timeoutInMsec">Time is in milliseconds.</param>
        /// <returns>True if the job completes cancellation, or false if cancellation failed.</returns>
        public bool CancelJob(int timeoutInMsec)
        {
            if (IsBusy)
            {
                BeginCancelJob();
                _WaitForCompletion(timeoutInMsec);
            }

            return !IsBusy;
        }

        /// <summary>
        /// Requests the job to cancel, waits for <paramref name="timeoutMsec"/> for it to comply,
        /// and if the job does not comply, proceeds to forcefully cancel it via a <see cref="Thread.Abort()"/>, a
        /// practice that leaves the application in a very delicate state.
        /// </summary>
        /// <param name="timeoutMsec">Timeout time in milliseconds.</param>
        /// <remarks><see cref="Thread.Abort()"/> is generally not recommended. This routine implements the <see cref="CancellationPending"/>
        /// pattern, using the forcefull cancellation only as a last resort. If using OpenGL shaders or other resources
        /// that the library's code cannot easily manage, I would recommend that this method is only called just prior
        /// to changing or exiting software, when the module actually does not care if it leaves the unmanaged GL state delicately.
        /// In other situations, the user should be notified when the job could not gracefully cancel itself.
        /// </remarks>
        /// <returns>True if <see cref="Thread.Abort()"/> was called to force a job cancellation,
        /// false if the job cancelled normally.</returns>
        public bool CancelAndForceRunnerShutdown(int timeoutMsec)
        {
            s_log.Debug("Entering CancelAndForceRunnerShutdown");
            var abortWasCalled = false;
            if (IsBusy)
            {
                BeginCancelJob();
                _WaitForCompletion(timeoutMsec);
                if (IsBusy)
                {
                    s_log.Warn(string.Format(
                        CultureInfo.InvariantCulture,
                        "Could not cancel job {0}, forcefully aborting job.",
                        DisplayName));
                    s_notificationHelper.Post(
                        2000, NotificationSeverity.Info, DisplayName);
                    ForceAbortJob();
                    abortWasCalled = true;
                    // Gives the aborted thread 250 ms to unwind and post its completion. IsBusy
                    // may still be true when this returns.
                    _WaitForCompletion(ForceAbortTimeInMsec);
                }
            }
            s_log.Debug("Exiting CancelAndForceRunnerShutdown");
            return abortWasCalled;
        }

        /// <summary>
        /// Polls every 10 ms until the job completes or the timeout passes. A timeout of zero or
        /// less returns at once.
        /// </summary>
        private void _WaitForCompletion(int timeoutMsec)
        {
            var timeout = DateTime.Now.AddMilliseconds(timeoutMsec);
            while (IsBusy && DateTime.Now < timeout)
            {
                Thread.Sleep(CancelThreadDelayInMsec);
                // The call below is necessary to allow Execute(...) commands to be sent 
                // to cancel a job, as well as to allow progress to be reported before
                // the job officially completes.
                AppContext.FlushQueue();
            }
        }

        /// <summary>
        /// Forcefully cancels a job and may result in unmanaged resources in an unpredictable state (for example,
        /// GL shader or state objects may be orphaned and bound inappropriately).
        /// </summary>
        /// <exception cref="ThreadStateException">The thread has not been started. </exception>
        /// <exception cref="ThreadInterruptedException">A wait state could not be interrupted. </exception>
        public void ForceAbortJob()
        {
            var threadLocked = false;
            try
            {
                // Holding the lock keeps the job thread from clearing _asyncThread between the
                // check and the Abort call.
                Monitor.Enter(_asyncThreadLock, ref threadLocked);
                if (_asyncThread != null && IsBusy)
                {
                    // DisplayName is the abort state that the job thread matches in order to reset
                    // the abort.
                    _asyncThread.Abort(DisplayName);
                }

            }
            finally
            {
                if (threadLocked)
                    Monitor.Exit(_asyncThreadLock);
            }
        }
    }
}
