/*
 * Tracks background job runners for the whole process behind one lock and a reference count. The
 * first Initialize builds the runner list, the warning table and a repeating monitor timer, and
 * each later Initialize only raises the count. CreateJobRunner hands out runners with increasing
 * ids, and StartTrackingJob and StopTrackingJob add them to and drop them from the list while the
 * manager is initialized. On each timer tick, _MonitorJobs logs a warning for every busy runner
 * whose last activity notification is older than JobAliveTimeout. Each Shutdown must pair with an
 * Initialize; the last one disposes the timer, asks all runners to cancel, waits briefly, then
 * force-aborts any that are still busy.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Diagnostics.CodeAnalysis;
using System.Threading;
using BelleRo.StatusOutput;
using BelleRo.Utilities.BaseTypes;
using AppContext = BelleRo.Utilities.BaseTypes.AppContext;

namespace BelleRo.Utilities.Core
{
    /// <version> 1.0.0.0 </version>
    public static class ThreadManager
    {
        /// <summary>
        /// Guards every static field below. Each method enters it with Monitor.Enter(obj, ref
        /// lockTaken), so its finally block calls Exit only when the lock was really taken.
        /// </summary>
        private static readonly Object s_concurrencyLock = new Object();
        private static readonly IStatusLog s_log = StatusOutputManager.GetLoggerByType(typeof(ThreadManager));

        /// <summary>
        /// 120000 ms; a busy runner whose last activity is older than this is logged as
        /// non-responsive.
        /// </summary>
        public const Int32 DefaultJobAliveTimeoutInMsec = 2 * 60 * 1000; // 2 mins
        /// <summary>
        /// 300000 ms, the starting value of RecurringWarningPeriod.
        /// </summary>
        public const Int32 DefaultRecurringWarningPeriodInMsec = 5 * 60 * 1000; //5 mins
        /// <summary>
        /// First delay and repeat period of the monitor timer unless JobMonitorPeriodInMsec is set.
        /// </summary>
        private const Int32 DefaultJobMonitorPeriodInMsec = 10000; //10secs
        /// <summary>
        /// Shutdown polls runners every 10 ms for at most 400 ms, so there are roughly 40 polls
        /// before it falls back to force-aborting.
        /// </summary>
        private const Int32 CancelThreadDelayInMsec = 10;
        private const Int32 CancelAllThreadsTimeoutInMsec = 400;
        private static Int32 s_jobAliveTimeout = DefaultJobAliveTimeoutInMsec;
        private static Int32 s_recurringWarningPeriod = DefaultRecurringWarningPeriodInMsec;
        private static Int32 s_jobMonitorPeriodInMsec = ThreadManager.DefaultJobMonitorPeriodInMsec;

        /// <summary>
        /// Created by the first Initialize and set to null by the last Shutdown, so code must check
        /// IsInitialized before using it.
        /// </summary>
        private static List<BackgroundJobRunner> s_runnerCollection;
        private static Dictionary<Int32, DateTime> s_issuedWarnings;        
        /// <summary>
        /// Last runner id handed out; ids start at 1 because the counter is incremented before use.
        /// </summary>
        private static Int32 s_globalCounter;
        /// <summary>
        /// Number of Initialize calls not yet matched by Shutdown; 0 means not initialized.
        /// </summary>
        private static Int32 s_initializationCounter;
        private static Timer s_jobsMonitorTimer;

        /// <summary>
        /// The threshold in Miliseconds above which a job is thought to be non-resonsive.
        /// </summary>
        /// <version> 1.0.0.0 </version>
        public static Int32 JobAliveTimeout
        {
            get { return s_jobAliveTimeout; }
            set { s_jobAliveTimeout = value; }
        }

        /// <summary>
        /// The minimum time span between subsequent non-responsive notifications for the same job.
        /// </summary>
        /// <version> 1.0.0.0 </version>
        public static Int32 RecurringWarningPeriod
        {
            get { return s_recurringWarningPeriod; }
            set { s_recurringWarningPeriod = value; }
        }

        /// <summary>
        /// The monitoring frequency of the job monitor thread.
        /// </summary>
        /// <version> 1.0.0.0 </version>
        public static Int32 JobMonitorPeriodInMsec
        {
            get { return s_jobMonitorPeriodInMsec; }
            set
            {
                s_jobMonitorPeriodInMsec = value;
                if (s_jobsMonitorTimer != null)
                {
                    s_jobsMonitorTimer.Dispose();
                }

                // Setting the period replaces any existing timer with a new one that first fires
                // after the new period and then repeats at it; a timer is created even if none
                // existed before.
                s_jobsMonitorTimer = new Timer(_MonitorJobs, null, ThreadManager.JobMonitorPeriodInMsec, ThreadManager.JobMonitorPeriodInMsec);
            }
        }

        /// <summary>
        /// Indicates whether the ThreadManager is initialized.
        /// </summary>
        /// <version> 1.0.0.0 </version>
        public static Boolean IsInitialized
        {
            // Read without taking the lock.
            get { return s_initializationCounter > 0; }
        }

        private static Int32 _GetNewRunnerId()
        {
            // Interlocked.Increment gives each caller a distinct id even across threads, so three
            // calls yield 1, 2 and 3.
            return Interlocked.Increment(ref s_globalCounter);
        }

        /// <summary>
        /// Initializes the static fields and starts the monitoring thread.
        /// </summary>
        /// <version> 1.0.0.0 </version>
        public static void Initialize()
        {
            Boolean lockTaken = false;
            Object m = null;
            try
            {
                Monitor.Enter(m = ThreadManager.s_concurrencyLock, ref lockTaken);

                // Only the first call builds the shared state. A second Initialize just raises the
                // count to 2, so it takes two Shutdown calls before anything is released.
                if (s_initializationCounter == 0)
                {
                    s_runnerCollection = new List<BackgroundJobRunner>();
                    s_issuedWarnings = new Dictionary<Int32, DateTime>();
                    s_jobsMonitorTimer = new Timer(_MonitorJobs, null, JobMonitorPeriodInMsec, JobMonitorPeriodInMsec);
                }

                s_initializationCounter++;
            }
            finally
            {
                if (lockTaken)
                {
                    Monitor.Exit(m);
                }
            }
        }

        /// <summary>
        /// Timer callback run on a thread-pool thread; it takes the shared lock so the runner list
        /// cannot change while it is scanned.
        /// </summary>
        private static void _MonitorJobs(Object state)
        {
            Boolean lockTaken = false;
            Object m = null;
            try
            {
                Monitor.Enter(m = ThreadManager.s_concurrencyLock, ref lockTaken);
                // Guards against ticks that arrive while the manager is not initialized, when the
                // runner list is null.
                if (IsInitialized)
                {
                    s_log.Debug("Thread monitor woke up");

                    foreach (BackgroundJobRunner r in s_runnerCollection.Where(r => r.IsBusy))
                    {
                        DateTime lastActiveNotificationTime = r.LastActiveNotificationTime;
                        // With the default 120000 ms timeout, a busy runner last heard from 150 s
                        // ago gives 150000 ms and is warned about again on every tick until it
                        // reports activity or stops being busy.
                        Double notActiveForThisLongInMillisecs = DateTime.Now.Subtract(lastActiveNotificationTime).TotalMilliseconds;

                        if (notActiveForThisLongInMillisecs > JobAliveTimeout)
                        {
                            s_log.Warn("Found a non-responsive busy runner: " + r.DisplayName);
                        }
                    }
                }
            }
            finally
            {
                if (lockTaken)
                {
                    Monitor.Exit(m);
                }
            }
        }

        /// <summary>
        /// Schedules all job cancellations and waits.
        /// </summary>
        /// <version> 1.0.0.0 </version>
        /// <exception cref="ThreadManagerFailureException">ThreadManager.Shutdown called for non-initialized ThreadManager.</exception>
        public static void Shutdown()
        {
            Boolean lockTaken = false;
            Object m = null;
            try
            {
                Monitor.Enter(m = ThreadManager.s_concurrencyLock, ref lockTaken);
                s_log.Info("Entering ThreadManager.Shutdown");

                // An unmatched Shutdown throws and leaves the count at 0.
                if (s_initializationCounter == 0)
                {
                    throw new ThreadManagerFailureException("ThreadManager.Shutdown called for non-initialized ThreadManager");
                }

                // Only the call that balances the first Initialize tears down; earlier calls only
                // decrement.
                if (s_initializationCounter == 1)
                {
                    s_log.Info("Shutting down the ThreadManager");

                    // Release the globally allocated resources
                    s_jobsMonitorTimer.Dispose();                   
                    // The timer is disposed before this, so no monitor tick scans during teardown.
                    // Cancellation is tried before force-abort so runners get a chance to finish
                    // on their own.
                    _CancelAllJobs();
                    _AbortAllJobs();

                    // Nulled while the count is still 1. The decrement below then makes
                    // IsInitialized false, and the lock is held throughout, so no other method
                    // sees the in-between state.
                    s_runnerCollection = null;
                    s_issuedWarnings = null;

                    s_log.Info("Finished Shutting down the ThreadManager");
                }

                s_initializationCounter--;
                s_log.Info("Leaving ThreadManager.Shutdown");
            }
            finally
            {
                if (lockTaken)
                {
                    Monitor.Exit(m);
                }
            }
        }

        /// <summary>
        /// Called only from Shutdown with the lock held, so CreateJobRunner, StartTrackingJob,
        /// StopTrackingJob and the monitor callback block until the whole wait ends.
        /// </summary>
        private static void _CancelAllJobs()
        {
            foreach (BackgroundJobRunner r in s_runnerCollection)
            {
                r.BeginCancelJob();
            }

            DateTime cancelTimeout = DateTime.Now.AddMilliseconds(CancelAllThreadsTimeoutInMsec);
            // Stops as soon as no runner is busy or 400 ms have passed, whichever comes first.
            while (s_runnerCollection.Any(r => r.IsBusy) && DateTime.Now < cancelTimeout)
            {
                System.Threading.Thread.Sleep(CancelThreadDelayInMsec);                              
                AppContext.FlushQueue();
            }
        }

        private static void _AbortAllJobs()
        {
            // Runners still busy after the wait are force-aborted; the rest are left alone.
            foreach (BackgroundJobRunner r in s_runnerCollection.Where(r => r.IsBusy))
            {
                r.ForceAbortJob();
            }
        }
      
        /// <summary>
        /// Creates the job runner by part.
        /// </summary>
        /// <version> 1.0.0.0 </version>
        /// <exception cref="CoreUtilitiesFailureException">Can't create new job-runner if the ThreadManager is not initialized.</exception>
        /// <returns>BackgroundJobRunner</returns>
        public static BackgroundJobRunner CreateJobRunner(String displayName)
        {
            Boolean lockTaken = false;
            Object m = null;
            try
            {
                //aquire the sync lock
                Monitor.Enter(m = ThreadManager.s_concurrencyLock, ref lockTaken);

                // The runner is created but not added to the list; tracking starts only through
                // StartTrackingJob.
                if (IsInitialized)
                {
                    return new BackgroundJobRunner(_GetNewRunnerId(), displayName);
                }

                throw new CoreUtilitiesFailureException("Can't create new job-runner if the ThreadManager is not initialized");
            }
            finally
            {
                if (lockTaken)
                {
                    Monitor.Exit(m);
                }
            }
        }

        internal static void StartTrackingJob(BackgroundJobRunner runner)
        {
            Boolean lockTaken = false;
            Object m = null;
            try
            {
                Monitor.Enter(m = ThreadManager.s_concurrencyLock, ref lockTaken);
                // Calls made while the manager is not initialized are ignored instead of throwing.
                if (IsInitialized)
                {
                    s_runnerCollection.Add(runner);
                }
            }
            finally
            {
                if (lockTaken)
                {
                    Monitor.Exit(m);
                }
            }
        }

        internal static void StopTrackingJob(BackgroundJobRunner runner)
        {
            Boolean lockTaken = false;
            Object m = null;
            try
            {
                Monitor.Enter(m = ThreadManager.s_concurrencyLock, ref lockTaken);
                if (IsInitialized)
                {
                    s_runnerCollection.Remove(runner);
                    // Also drops any warning entry kept under the runner's JobId, so the table
                    // keeps no ids of runners that are no longer tracked.
                    s_issuedWarnings.Remove(runner.JobId);
                }
            }
            finally
            {
                if (lockTaken)
                {
                    Monitor.Exit(m);
                }
            }
        }
    }
}
