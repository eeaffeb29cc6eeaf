/*
 * Runs a caller-supplied workload over and over on a thread-pool task, pausing between calls for
 * the number of milliseconds that the last call returned. Start creates a fresh cancellation
 * source and launches the loop. Stop cancels that source and blocks on mStopped until the loop
 * exits. Each pass of the loop waits in Await and then calls the workload through DoWorkCatched.
 * The first wait uses the constructor's initial wait time, and later waits use the value the
 * workload returned. mWorkingRunning and mStopped carry the run state between the caller's thread
 * and the loop's thread.
 */
using System;
using System.Diagnostics;
using System.Threading;
using System.Threading.Tasks;

using GALRARIX.CommonComponents.Logging;


namespace GALRARIX.Nfc.Operation
{
    public class BackgroundWorker
    {
        /// <summary>
        /// Returns the milliseconds to wait before the next call; Await hands it to
        /// ManualResetEventSlim.Wait, where -1 means wait until cancelled and any other negative
        /// value makes Wait throw, which ends the loop through the outer catch.
        /// </summary>
        private readonly Func<int> mWorkLoad;
        private readonly int mInitialWaitTime;
        /// <summary>
        /// When true, workload exceptions are logged and the loop goes on, while exceptions from
        /// the loop itself are logged and end it; when false, every exception ends the loop and is
        /// rethrown on the task.
        /// </summary>
        private readonly bool mCatchExceptions;
        private readonly ISoftwareLog mLogger;
        /// <summary>
        /// Replaced on each Start, so each run has its own token and Stop cancels only the current
        /// one.
        /// </summary>
        private CancellationTokenSource mTokenSource;
        /// <summary>
        /// Set by Start before the task begins and cleared by the loop when it exits.
        /// </summary>
        private bool mWorkingRunning;
        /// <summary>
        /// The loop resets it when it begins and sets it on either exit path; Stop waits on it and
        /// resets it afterwards.
        /// </summary>
        private readonly ManualResetEventSlim mStopped;


        public BackgroundWorker(Func<int> workLoad, int initialWaitTime, bool catchExceptions, ISoftwareLog logger)
        {
            mStopped      = new ManualResetEventSlim(true);

            mWorkLoad     = workLoad;
            mInitialWaitTime = initialWaitTime;
            mCatchExceptions = catchExceptions;
            mLogger       = logger;
        }

        public bool WorkingRunning => mWorkingRunning;

        public void Start()
        {
            // Setting mWorkingRunning here, not only inside the loop, makes a second Start issued
            // before the task runs return early too.
            if (mWorkingRunning)
            {
                return;
            }
            mWorkingRunning = true;

            // A new source per run is needed because a cancelled source stays cancelled.
            mTokenSource    = new CancellationTokenSource();
            // The task is not stored; Stop reaches the loop only through the token and mStopped.
            Task.Run(() => WorkOnWorkLoadCatched(mTokenSource.Token));
        }


        /// <summary>
        /// Blocks until the loop sees cancellation or ends through an exception and sets mStopped.
        /// It then resets mStopped for the next run.
        /// </summary>
        public void Stop()
        {
            Trace.WriteLine($@"[{Thread.CurrentThread.ManagedThreadId}] Stop(): Beginning ... mWorkingRunning {mWorkingRunning}");
            // With no active run Stop returns at once, so a second Stop does nothing.
            if (mWorkingRunning == false)
            {
                return;
            }

            // Cancelling also wakes a wait in progress inside Await, so Stop waits at most for the
            // current workload call to finish.
            mTokenSource.Cancel();
            Trace.WriteLine($@"[{DateTime.Now} {DateTime.Now.Millisecond}] Stop(): Before mStopped.Wait() (mStopped: {mStopped.IsSet})");
            mStopped.Wait();
            Trace.WriteLine($@"[{DateTime.Now} {DateTime.Now.Millisecond}] Stop(): After mStopped.Wait() (mStopped: {mStopped.IsSet})");
            // Reset so that Stop in the next run blocks until that run sets the event again.
            mStopped.Reset();
            Trace.WriteLine($@"[{DateTime.Now} {DateTime.Now.Millisecond}] Stop(): After mStopped.Reset() (mStopped: {mStopped.IsSet})");
        }

        private void WorkOnWorkLoadCatched(CancellationToken ct)
        {
            // timeStart is used only in trace output.
            DateTime timeStart = DateTime.Now;
            Trace.WriteLine($"Start reading on {timeStart}.");
            // Marks the worker as running; the cancellation exit or an exception exit sets this again.
            mStopped.Reset();
            mWorkingRunning = true;

            try
            {
                // For example, with an initial wait of 1000 and a workload that returns 3000, the
                // first call comes about 1 s after start and later calls come 3 s after the
                // previous one ends.
                var waitTime = mInitialWaitTime;

                while (true)
                {
                    // Await returns false only once cancellation has been requested; this is the
                    // loop's only normal exit.
                    if (Await(waitTime, ct) == false)
                    {
                        Trace.WriteLine($"WorkOnWorkLoadCatched(): mStopped is going to be set started on {timeStart}.");
                        // Cleared before mStopped is set, so when Stop returns WorkingRunning
                        // already reads false.
                        mWorkingRunning = false;
                        mStopped.Set();
                        
                        Trace.WriteLine("WorkOnWorkLoadCatched(): Exiting as Stop() (cancel) has been triggerred.");
                        return;
                    }

                    Trace.WriteLine("WorkOnWorkLoadCatched(): Before DoWorkCatched()");
                    // If the workload throws while exceptions are caught, the previous wait time
                    // comes back unchanged and the loop keeps its last interval.
                    waitTime = DoWorkCatched(waitTime);
                    Trace.WriteLine("WorkOnWorkLoadCatched(): After DoWorkCatched()");
                }
            }
            catch (Exception e)
            {
                // Reached by a workload exception that is not caught, or by one from Await; the
                // state is cleared first so that a pending Stop does not block.
                mWorkingRunning = false;
                mStopped.Set();

                if (mCatchExceptions)
                {
                    Trace.WriteLine($"WorkOnWorkLoadCatched(): Exception while executing timing code: {e}");
                    mLogger.Error($"Exception while executing timing code: {e}");
                }
                else
                {
                    // Rethrowing ends the task as faulted, after the run state above has been
                    // cleared.
                    throw;
                }
            }
        }

        /// <summary>
        /// With mCatchExceptions false, the exception passes to the outer handler and ends the loop.
        /// </summary>
        private int DoWorkCatched(int waitTime)
        {
            try
            {
                // waitTime is overwritten only when the workload returns normally.
                waitTime = mWorkLoad();
            }
            catch (Exception e)
            {
                if (mCatchExceptions)
                {
                    mLogger.Error($"Exception while working on workload: {e}");
                }
                else
                {
                    throw;
                }
            }

            return waitTime;
        }

        /// <summary>
        /// Returns false if cancellation was requested before or during the wait, and true if the
        /// full wait time ran out.
        /// </summary>
        private bool Await(int waitTime, CancellationToken ct)
        {
            if (ct.IsCancellationRequested)
            {
                Trace.WriteLine("Await(): Cancellation was detected (exitting)");
                return false;
            }

            // Nothing ever sets this event, so Wait ends only by timeout or cancellation and acts
            // as a cancellable sleep.
            var waitHandler = new ManualResetEventSlim();
            try
            {
                // On cancellation Wait throws OperationCanceledException, which is swallowed; the
                // result is then read from the token.
                waitHandler.Wait(waitTime, ct);
            }
            catch (OperationCanceledException)
            {
                // Ignore.
            }

            Trace.WriteLine($@"Await(): Exitting: ct.IsCancellationRequested {ct.IsCancellationRequested}");
            // Read again after the wait, so a cancel that arrives as the timeout expires still
            // stops the loop.
            return !ct.IsCancellationRequested;
        }
    }
}
