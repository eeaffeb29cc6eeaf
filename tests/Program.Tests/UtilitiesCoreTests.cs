/*
 * Exercises background job running, the serial job queue and two image measurements. Each job test
 * goes through _RunJob, which initializes the static ThreadManager, runs one job on a new runner
 * with argument 20, optionally stops it after 100 ms, and always shuts the manager down again.
 * ThreadManager_CreatesNoRunnerBeforeInitialize depends on that shutdown, since it expects no
 * manager to be initialized. Image16 builds the small 16-bit images that the focus and auto-expose
 * measurements are checked against.
 */
using System;
using System.ComponentModel;
using System.Threading;
using BelleRo.Globals;
using BelleRo.Utilities.Core;
using BelleRo.Utilities.Image;
using Xunit;

namespace Program.Tests
{
    [Collection("ThreadManager")]
    public class UtilitiesCoreTests
    {
        /// <summary>
        /// Fills the image row by row: value i goes to column i % width and row i / width. Width 5
        /// with ten values makes two rows, and the sixth value lands at (0, 1); the height is
        /// values.Length / width.
        /// </summary>
        private static Pixels16 Image16(int width, params int[] values)
        {
            var pixels = new Pixels16(width, values.Length / width);
            for (int i = 0; i < values.Length; i++)
            {
                pixels.SetPixelValue(i % width, i / width, (ushort)values[i]);
            }
            return pixels;
        }

        // Runs one job on a new runner and returns how it completed.
        private static RunWorkerCompletedEventArgs _RunJob(Action<object, DoWorkEventArgs> job, Func<BackgroundJobRunner, bool> stop = null)
        {
            ThreadManager.Initialize();
            try
            {
                BackgroundJobRunner runner = ThreadManager.CreateJobRunner("test job");
                RunWorkerCompletedEventArgs completed = null;
                var done = new ManualResetEventSlim();
                // The 20 becomes the job's e.Argument; the completion action stores the event
                // arguments and releases the wait.
                runner.BeginJob(job, (sender, e) => { completed = e; done.Set(); }, 20);
                if (stop != null)
                {
                    // Gives the job time to start before it is stopped, and the stop function must
                    // report success.
                    Thread.Sleep(100);
                    Assert.True(stop(runner));
                }
                // Bounds the wait to five seconds, so a job that never completes fails the test
                // instead of hanging it.
                Assert.True(done.Wait(5000));
                Assert.False(runner.IsBusy);
                return completed;
            }
            finally
            {
                // Shutting down here leaves the static manager uninitialized for the next test,
                // even when an assertion throws.
                ThreadManager.Shutdown();
            }
        }

        [Fact]
        public void BackgroundJobRunner_HandsTheJobsResultToTheCompletionAction()
        {
            // The runner passes 20 as the argument, so the job's result is 20 + 1.
            RunWorkerCompletedEventArgs completed = _RunJob((sender, e) => e.Result = (int)e.Argument + 1);

            Assert.Null(completed.Error);
            Assert.Equal(21, completed.Result);
        }

        [Fact]
        public void BackgroundJobRunner_ReportsAFailedJobsExceptionAndACancelledJob()
        {
            RunWorkerCompletedEventArgs failed = _RunJob((sender, e) => { throw new InvalidOperationException("job failed"); });
            Assert.IsType<InvalidOperationException>(failed.Error);

            RunWorkerCompletedEventArgs cancelled = _RunJob(
                (sender, e) =>
                {
                    var self = (BackgroundJobRunner)sender;
                    // Polls the runner's cancellation flag and then sets e.Cancel, which is what
                    // lets the completion report Cancelled.
                    while (!self.CancellationPending)
                    {
                        Thread.Sleep(10);
                    }
                    e.Cancel = true;
                },
                runner => runner.CancelJob(2000));
            Assert.True(cancelled.Cancelled);
        }

        [Fact]
        public void BackgroundJobRunner_AbortsAJobThatIgnoresCancellation()
        {
            RunWorkerCompletedEventArgs completed = _RunJob(
                (sender, e) =>
                {
                    // Never looks at CancellationPending, so only the forced shutdown with its 100
                    // ms limit can end it; the test expects the thread to be aborted.
                    while (true)
                    {
                        Thread.Sleep(10);
                    }
                },
                runner => runner.CancelAndForceRunnerShutdown(100));

            Assert.IsType<ThreadAbortException>(completed.Error);
        }

        [Fact]
        public void BackgroundJobSerializer_RunsTheJobsQueuedAfterACancelledJob()
        {
            var serializer = new BackgroundJobSerializer();
            bool laterJobRan = false;

            // The first job's OperationCanceledException must not stop the queue: the second job
            // is still expected to run within the five seconds.
            serializer.QueueJob(state => { throw new OperationCanceledException("job cancelled"); }, null);
            serializer.QueueJob(state => laterJobRan = true, null);

            Assert.True(serializer.RunToCompletion(5000));
            Assert.True(laterJobRan);
        }

        [Fact]
        public void ThreadManager_CreatesNoRunnerBeforeInitialize()
        {
            // Without Initialize, creating a runner and shutting down must each throw, each with
            // its own exception type.
            Assert.False(ThreadManager.IsInitialized);
            Assert.Throws<CoreUtilitiesFailureException>(() => ThreadManager.CreateJobRunner("too early"));
            Assert.Throws<ThreadManagerFailureException>(() => ThreadManager.Shutdown());
        }

        [Fact]
        public void FocusEvaluator_AveragesEveryStepOrOnlyRunStartsAndTurns()
        {
            // Steps two pixels apart are 30, 10 and -20.
            using (var pixels = Image16(5, 0, 0, 30, 10, 10))
            {
                // The steps are 30, 10 and -20. Brenner averages their sizes, (30 + 10 + 20) / 3 =
                // 20. The directional average keeps only 30, which starts the rise, and -20, where
                // the run turns, giving (30 + 20) / 2 = 25.
                Assert.Equal(20.0, PixelsProcessingOperator.FocusEvaluator(pixels, AutofocusAlgorithm.BrennerAlgorithm));
                Assert.Equal(25.0, PixelsProcessingOperator.FocusEvaluator(pixels, AutofocusAlgorithm.DirectionalAverageAlgorithm));
            }
        }

        [Fact]
        public void CalculateAutoExposeInfo_FindsTheIntensityAtTheRankAndTheBrightestBin()
        {
            // Ten pixels: the brightest 20 percent are the two at 900 and 500.
            using (var pixels = Image16(5, 10, 20, 30, 40, 50, 60, 70, 80, 500, 900))
            {
                // At 20 percent of ten pixels the rank is the second brightest, 500. The single
                // 900 gives both the maximum and a count of 1 at the maximum, and a percentage
                // above 100 is rejected.
                AutoExposeInfo info = PixelsProcessingOperator.CalculateAutoExposeInfo(pixels, 20.0);

                Assert.Equal(500, info.IntensityAtRank);
                Assert.Equal(900, info.MaxIntensity);
                Assert.Equal(1, info.PixelCountAtMax);
                Assert.Throws<ArgumentException>(() => PixelsProcessingOperator.CalculateAutoExposeInfo(pixels, 101.0));
            }
        }
    }
}
