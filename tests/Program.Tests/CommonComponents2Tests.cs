/*
 * Tests the shared threading and utility types: ThreadedQueue ordering and error reporting,
 * ThreadSynchronization with thread-pool objects, AReleasable reference counting, FolderWatcher
 * create events, WatchLog output and ThreadEvents shutdown. Work on other threads signals
 * ManualResetEvents that the test waits on for at most s_wait, so a hang fails the test instead of
 * blocking it. One test swaps the process-wide LoggerFactory.Logger, and others start timers and
 * worker threads, so the collection turns off parallel runs.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Threading;
using GALRARIX.CommonComponents;
using GALRARIX.CommonComponents.ErrorHandling;
using GALRARIX.CommonComponents.Logging;
using GALRARIX.CommonComponents.Threading;
using GALRARIX.CommonComponents.ThreadSynchronization;
using Xunit;

namespace Program.Tests
{
    // Timers, worker threads and a swap of the process-wide logger: these run alone.
    [CollectionDefinition(nameof(CommonComponents2Tests), DisableParallelization = true)]
    [Collection(nameof(CommonComponents2Tests))]
    public class CommonComponents2Tests
    {
        /// <summary>
        /// Upper bound for every wait in this class; a missed signal fails after 10 seconds.
        /// </summary>
        private static readonly TimeSpan s_wait = TimeSpan.FromSeconds(10);

        #region ThreadedQueue

        /// <summary>
        /// Records its name on the shared list before acting on it. "throws" then throws and
        /// "fails" returns a Timeout error, so failing items still appear in the run order.
        /// </summary>
        private class QueueItem : AThreadedQueueObject
        {
            private readonly List<string> _done;
            private readonly string _name;

            public QueueItem(List<string> done, string name)
            {
                _done = done;
                _name = name;
            }

            public override int Execute()
            {
                // Execute runs on the queue's worker while the Complete handler counts the same
                // list, so both lock it.
                lock (_done)
                {
                    _done.Add(_name);
                }
                if (_name == "throws")
                {
                    throw new InvalidOperationException("failed");
                }
                if (_name == "fails")
                {
                    // The queue is expected to report this Timeout through OnError, as it does for
                    // a thrown exception.
                    return SetLastError(ErrorCommon.Timeout, true);
                }
                return 0;
            }
        }

        /// <summary>
        /// Starts the queue, adds the items and waits for the Complete that follows the last one (a
        /// tick that finds the queue empty before the items are added raises Complete too).
        /// </summary>
        private static void RunQueue(ThreadedQueue queue, List<string> done, params string[] names)
        {
            var finished = new ManualResetEvent(false);
            // Complete can fire on earlier empty ticks, so finished is set only once every name is
            // recorded, with the count read under the list's lock.
            queue.Complete += sender =>
            {
                lock (done)
                {
                    if (done.Count == names.Length)
                    {
                        finished.Set();
                    }
                }
            };
            // Complete is subscribed before Start, and the items are added while the queue runs.
            queue.Start(20);
            foreach (var name in names)
            {
                queue.Add(new QueueItem(done, name));
            }
            Assert.True(finished.WaitOne(s_wait));
        }

        [Fact]
        public void ThreadedQueueRunsObjectsInOrderAndRaisesComplete()
        {
            var done = new List<string>();
            using (var queue = new ThreadedQueue())
            {
                RunQueue(queue, done, "a", "b", "c");

                // Strict order shows the items ran one at a time in the order added; afterwards
                // the queue is empty and its last error is success.
                Assert.Equal(new[] { "a", "b", "c" }, done);
                Assert.Equal(0, queue.Count());
                Assert.Equal((int)ErrorCommon.CodeSuccess, queue.GetLastError());
            }
        }

        [Fact]
        public void ThreadedQueueTakesTheErrorOfAFailingObjectAndGoesOn()
        {
            var done = new List<string>();
            using (var queue = new ThreadedQueue())
            {
                var errors = new List<int>();
                // ErrorIDs are collected in the order OnError is raised.
                queue.OnError += (sender, error) => errors.Add(error.ErrorID);

                RunQueue(queue, done, "throws", "fails", "c");

                Assert.Equal(new[] { "throws", "fails", "c" }, done);
                // A thrown exception surfaces as ExecutionError and the returned error as Timeout,
                // and "c" still runs, so the queue carries on after failures.
                Assert.Equal(new[] { (int)ErrorCommon.ExecutionError, (int)ErrorCommon.Timeout }, errors);
            }
        }

        #endregion

        #region Thread pool

        /// <summary>
        /// Execute throws when built with ok false; the base class reports the outcome to the
        /// shared ThreadSynchronization.
        /// </summary>
        private class PoolItem : ObjectThreadPoolBase
        {
            private readonly bool _ok;

            public PoolItem(ThreadSynchronization synchronization, bool ok)
                : base(synchronization)
            {
                _ok = ok;
            }

            protected override bool Execute()
            {
                if (!_ok)
                {
                    throw new InvalidOperationException("failed");
                }
                return true;
            }
        }

        [Fact]
        public void ThreadSynchronizationCompletesWhenAllPoolObjectsReported()
        {
            // Complete is expected only after all three pool items have reported success.
            var sync = new ThreadSynchronization(3);
            for (int i = 0; i < 3; i++)
            {
                ThreadPool.QueueUserWorkItem(new PoolItem(sync, true).ThreadPoolCallback);
            }

            Assert.True(sync.Complete.WaitOne(s_wait));
            Assert.False(sync.IsFail);
        }

        [Fact]
        public void AFailingPoolObjectCompletesAtOnceAndKeepsItsError()
        {
            var sync = new ThreadSynchronization(3);
            var failing = new PoolItem(sync, false);

            // The callback is run directly on the test thread, so the checks below can use a zero
            // timeout.
            failing.ThreadPoolCallback(null);

            // One failure sets Complete even though three items were expected, and the thrown
            // exception becomes MultiThreadError on the item.
            Assert.True(sync.Complete.WaitOne(0));
            Assert.True(sync.IsFail);
            Assert.Equal((int)ErrorCommon.MultiThreadError, failing.GetLastError());

            // Reset starts a new round.
            sync.Reset();
            Assert.False(sync.Complete.WaitOne(0));
        }

        [Fact]
        public void AFailureDoesNotCarryOverIntoTheRoundAfterReset()
        {
            // Round one fails at once; after Reset, one success out of two expected leaves the
            // round neither failed nor complete.
            var sync = new ThreadSynchronization(2);
            new PoolItem(sync, false).ThreadPoolCallback(null);

            sync.Reset();
            new PoolItem(sync, true).ThreadPoolCallback(null);

            Assert.False(sync.IsFail);
            Assert.False(sync.Complete.WaitOne(0));
        }

        #endregion

        #region Releasable

        /// <summary>
        /// Counts successful releases; with Allow false DoRelease refuses and nothing is counted.
        /// </summary>
        private class Releasable : AReleasable
        {
            public int Released;
            public bool Allow = true;

            public Releasable(bool autoRelease)
                : base(autoRelease)
            {
            }

            protected override bool DoRelease()
            {
                if (Allow)
                {
                    Released++;
                }
                return Allow;
            }
        }

        [Fact]
        public void AutoReleaseHappensWhenTheLastCallerRemovesItsReference()
        {
            // With autoRelease, removing the first of two references leaves one holder, and only
            // the second removal releases.
            var releasable = new Releasable(true);
            object first = new object(), second = new object();
            releasable.AddRef(first);
            releasable.AddRef(second);

            releasable.RemoveRef(first);
            Assert.Equal(0, releasable.Released);

            releasable.RemoveRef(second);
            Assert.Equal(1, releasable.Released);
        }

        [Fact]
        public void WithoutAutoReleaseOnlyAnExplicitReleaseFrees()
        {
            // While a caller still holds a reference, TryRelease fails.
            var releasable = new Releasable(false);
            object caller = new object();
            releasable.AddRef(caller);
            Assert.False(releasable.TryRelease());

            releasable.RemoveRef(caller);
            // Without autoRelease, dropping the last reference does not release.
            Assert.Equal(0, releasable.Released);

            // A refused release is tried again later.
            releasable.Allow = false;
            Assert.False(releasable.TryRelease());
            releasable.Allow = true;
            // TryRelease passes on DoRelease's answer, and the count rises only on the allowed
            // call.
            Assert.True(releasable.TryRelease());
            Assert.Equal(1, releasable.Released);
        }

        [Fact]
        public void RemoveRefAndReleaseFreesOnlyWhenNoCallerIsLeft()
        {
            // Releases even without autoRelease, but only once no reference is left.
            var releasable = new Releasable(false);
            object first = new object(), second = new object();
            releasable.AddRef(first);
            releasable.AddRef(second);

            releasable.RemoveRefAndRelease(first);
            Assert.Equal(0, releasable.Released);
            releasable.RemoveRefAndRelease(second);
            Assert.Equal(1, releasable.Released);
        }

        #endregion

        #region FolderWatcher

        /// <summary>
        /// Only OnCreated acts: it stores the file name and signals the test; the other handlers
        /// ignore their events.
        /// </summary>
        private class TextFileWatch : IFolderWatcher
        {
            public readonly ManualResetEvent Created = new ManualResetEvent(false);
            public string CreatedName;

            public string FolderPath { get; set; }
            public string Filter { get; set; }
            public bool WatchSubfolders { get; set; }

            public void OnCreated(object sender, FileSystemEventArgs fileSystemEventArgs)
            {
                CreatedName = fileSystemEventArgs.Name;
                Created.Set();
            }

            public void OnDeleted(object sender, FileSystemEventArgs fileSystemEventArgs)
            {
            }

            public void OnRenamed(object sender, RenamedEventArgs fileSystemEventArgs)
            {
            }

            public void OnChanged(object sender, FileSystemEventArgs fileSystemEventArgs)
            {
            }
        }

        [Fact]
        public void FolderWatcherReportsAFileCreatedInTheWatchedFolder()
        {
            string folder = Path.Combine(Path.GetTempPath(), "watch_" + Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(folder);
            // WatchSubfolders stays false, so only files directly in the folder that match *.txt
            // count.
            var watch = new TextFileWatch { FolderPath = folder, Filter = "*.txt" };
            using (var watcher = new FolderWatcher())
            {
                // The folder is added before the file is written, so the creation is seen.
                watcher.AddFolder(watch);

                File.WriteAllText(Path.Combine(folder, "plate.txt"), "1");

                Assert.True(watch.Created.WaitOne(s_wait));
                Assert.Equal("plate.txt", watch.CreatedName);
            }
        }

        #endregion

        #region WatchLog and ThreadEvents

        /// <summary>
        /// Keeps only single-argument Debug messages, which is where the watch logs write; every
        /// other call is dropped.
        /// </summary>
        private class RecordingLog : ISoftwareLog
        {
            public readonly List<string> Entries = new List<string>();
            public void Info(string logMessage) { }
            public void Debug(string logMessage) { Entries.Add(logMessage); }
            public void Debug(string logMessage, Exception exception) { }
            public void Error(string logMessage, Exception exception) { }
            public void Error(string logMessage) { }
            public void Fatal(string logMessage, Exception exception) { }
            public void Fatal(string logMessage) { }
            public void Warning(string logMessage) { }
        }

        [Fact]
        public void WatchLogWritesPrefixedTimingsToTheSoftwareLog()
        {
            // The test expects the watch logs to keep the logger they were created with, so the
            // global logger is swapped only while they are made and restored at once.
            var previous = LoggerFactory.Logger;
            var recorder = new RecordingLog();
            IWatchLog watchLog, debugWatchLog;
            LoggerFactory.Logger = recorder;
            try
            {
                watchLog = WatchLogHelper.GetWatchLog("Load");
                debugWatchLog = WatchLogHelper.GetWatchLogDebug("Debug");
            }
            finally
            {
                LoggerFactory.Logger = previous;
            }

            // Start writes "prefix - text" and StopReportAndReset appends " took " and a number;
            // the debug watch log adds no entry in this run, hence two entries.
            watchLog.Start("begin");
            watchLog.StopReportAndReset("parse");
            debugWatchLog.Start("never");
            debugWatchLog.StopReportAndReset("never");

            Assert.Equal(2, recorder.Entries.Count);
            Assert.Equal("Load - begin", recorder.Entries[0]);
            Assert.Matches(@"^Load - parse took \d+$", recorder.Entries[1]);
        }

        [Fact]
        public void ThreadEventsShutDownReachesOnlyCurrentSubscribers()
        {
            int calls = 0;
            AllThreadsShutDown handler = args => calls++;

            // The second ShutDown comes after the handler is removed, so only the first call
            // counts.
            ThreadEvents.ShutDownThreads += handler;
            ThreadEvents.ShutDown();
            ThreadEvents.ShutDownThreads -= handler;
            ThreadEvents.ShutDown();

            Assert.Equal(1, calls);
        }

        #endregion
    }
}
