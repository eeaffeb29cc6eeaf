/*
 * Exercises the base value types and the static AppContext dispatcher. RgbTriple24, PlaneMetadata
 * and the plane location classes are checked for equality, cloning and range rules; in a plane
 * location, -1 on an axis means every step of that axis. The AppContext tests run in a collection
 * that is not run in parallel, because Initialize replaces process-wide callbacks. The host-queue
 * test restores immediate callbacks in its finally block, so later tests again see delegates run
 * at once.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Threading;
using BelleRo.Utilities.BaseTypes;
using Xunit;
using AppContext = BelleRo.Utilities.BaseTypes.AppContext;

namespace Program.Tests
{
    public class BaseTypesTests
    {
        [Fact]
        public void RgbTriple24_ComparesByComponentsAndPrintsRedFirst()
        {
            var a = new RgbTriple24 { R = 255, G = 0, B = 10 };
            var b = new RgbTriple24 { R = 255, G = 0, B = 10 };
            var c = new RgbTriple24 { R = 10, G = 0, B = 255 };

            Assert.True(a == b);
            Assert.True(a.Equals((object)b));
            Assert.True(a != c);
            // Comparing with a string instead of another triple returns false rather than
            // throwing.
            Assert.False(a.Equals(c.ToString()));
            Assert.Equal("255, 0, 10", a.ToString());
        }

        [Fact]
        public void PlaneMetadata_CloneHasItsOwnValues()
        {
            var source = new PlaneMetadata(new Dictionary<string, object> { { "Wavelength", 488.0 } });

            // The clone gets its own dictionary, so a changed value or a new key in the clone
            // leaves the source as it was.
            var clone = PlaneMetadata.ClonePlaneMetadata(source);
            clone.Data["Wavelength"] = 561.0;
            clone.Data["SiteX"] = 2;

            Assert.Equal(488.0, source.Data["Wavelength"]);
            Assert.False(source.Data.ContainsKey("SiteX"));
            Assert.Equal(561.0, clone.Data["Wavelength"]);
            // Each call to GenerateKey returns a larger key than the call before.
            Assert.True(Key.GenerateKey() < Key.GenerateKey());
        }

        [Fact]
        public void MetadataKeys_EachKeyIsItsOwnName()
        {
            // Only const fields are taken; static readonly fields would be skipped by the
            // IsLiteral filter.
            var keys = typeof(MetadataKeys).GetFields(BindingFlags.Public | BindingFlags.Static).Where(f => f.IsLiteral).ToList();

            Assert.Contains(keys, f => f.Name == "StagePositionX");
            // Every constant holds its own field name, for example StagePositionX holds
            // "StagePositionX".
            Assert.All(keys, f => Assert.Equal(f.Name, (string)f.GetRawConstantValue()));
        }

        [Fact]
        public void SystemUtilities_ProcessBitnessFollowsPointerSizeAnd64BitProcessMeans64BitOS()
        {
            Assert.Equal(IntPtr.Size == 8, SystemUtilities.IsProcess64Bit());
            // A 64-bit process implies a 64-bit OS, but a 32-bit process may run on either, so
            // only the implication is asserted.
            Assert.True(!SystemUtilities.IsProcess64Bit() || SystemUtilities.IsOS64Bit());
        }

        [Fact]
        public void SinglePlaneLocation_RejectsNegativeStepsAndClonesIndependently()
        {
            // Arguments are Z, T, channel and stage, as the text checked further down shows. A
            // single location rejects the channel value -1.
            Assert.Throws<ArgumentOutOfRangeException>(() => new SinglePlaneLocation(0, 0, -1, 0));
            var location = new SinglePlaneLocation(1, 2, 3, 4);
            // The rejected setter call leaves the previous value, so ZStep is still 1.
            Assert.Throws<ArgumentOutOfRangeException>(() => location.ZStep = -1);
            Assert.Equal(1, location.ZStep);

            // Clone returns a separate object: setting its ChannelStep to 7 leaves the original at
            // 3.
            var copy = location.Clone();
            copy.ChannelStep = 7;

            Assert.IsType<SinglePlaneLocation>(copy);
            Assert.Equal(3, location.ChannelStep);
            Assert.True(copy.IsSingle);
            // Default is one shared instance and equals a plain PlaneLocation at all zeros, so
            // equality works across the two types.
            Assert.Same(SinglePlaneLocation.Default, SinglePlaneLocation.Default);
            Assert.Equal(new PlaneLocation(0, 0, 0, 0), SinglePlaneLocation.Default);
        }

        [Fact]
        public void PlaneLocation_MinusOneNamesAllStepsAndIsNotSingle()
        {
            // Channel -1 stands for all channels, so this location is not single and ToSingle
            // refuses it.
            var composite = new PlaneLocation(2, 1, -1, 0);

            Assert.False(composite.IsSingle);
            Assert.Throws<ArgumentOutOfRangeException>(() => composite.ToSingle());
            // Values below -1 are out of range even for a plain location.
            Assert.Throws<ArgumentOutOfRangeException>(() => new PlaneLocation(-2, 0, 0, 0));

            // After the -1 is replaced, the same object reports single and converts, e.g. (2, 1,
            // 3, 0) prints as "Z:2 T:1 C:3 S:0".
            composite.ChannelStep = 3;
            SinglePlaneLocation single = composite.ToSingle();
            Assert.True(composite.IsSingle);
            Assert.Equal("Z:2 T:1 C:3 S:0", single.ToString());
        }

        [Fact]
        public void PlaneLocation_KeysMatchByStepsAcrossSingleAndPlain()
        {
            // Lookups succeed across SinglePlaneLocation and PlaneLocation when the four steps are
            // equal, so hashing and equality depend only on the steps.
            var table = new Dictionary<PlaneLocation, string> { { new PlaneLocation(0, 1, 2, 3), "plane" } };

            Assert.Equal("plane", table[new SinglePlaneLocation(0, 1, 2, 3)]);
            // Channel -1 is not equal to channel 2, so no entry matches.
            Assert.False(table.ContainsKey(new PlaneLocation(0, 1, -1, 3)));

            var moving = new PlaneLocation(0, 0, 0, 0);
            // CopyValuesFrom overwrites the steps in place, after which the object finds the entry
            // stored under (0, 1, 2, 3).
            moving.CopyValuesFrom(new SinglePlaneLocation(0, 1, 2, 3));
            Assert.Equal("plane", table[moving]);
            // Initialize accepts -1 on every axis.
            moving.Initialize(-1, -1, -1, -1);
            Assert.Equal(new PlaneLocation(-1, -1, -1, -1), moving);
        }
    }

    [CollectionDefinition("BaseTypesAppContext", DisableParallelization = true)]
    public class BaseTypesAppContextCollection
    {
    }

    /// <summary>
    /// AppContext is one static context for the whole process, so these tests run alone.
    /// </summary>
    [Collection("BaseTypesAppContext")]
    public class BaseTypesAppContextTests
    {
        [Fact]
        public void AppContext_WithoutHostRunsAtOnceAndWrapsFailures()
        {
            var seen = new List<string>();
            // With no host set up, Invoke runs the delegate before returning and passes the
            // arguments in order, so "a" and 1 give "a1".
            AppContext.Invoke(new Action<string, int>((s, n) => seen.Add(s + n)), "a", 1);
            // BeginInvoke also runs before returning here, which is why "b" follows "a1".
            AppContext.BeginInvoke(new Action<string>(seen.Add), "b");
            var sum = AppContext.InvokeFunction(new Func<int, int, int>((x, y) => x + y), 2, 3);

            Assert.Equal(new[] { "a1", "b" }, seen);
            Assert.Equal(5, sum);

            // An exception from the delegate comes back wrapped in ContextInvocationException,
            // with the original exception as InnerException.
            var failure = Assert.Throws<ContextInvocationException>(
                () => AppContext.Invoke(new Action(() => { throw new FormatException("bad value"); })));
            Assert.IsType<FormatException>(failure.InnerException);
            Assert.Equal("bad value", failure.InnerException.Message);
        }

        [Fact]
        public void AppContext_ProhibitedThreadMayOnlyBeginInvoke()
        {
            Exception invokeFailure = null;
            Exception flushFailure = null;
            var begun = false;
            var thread = new Thread(() =>
            {
                // The prohibition covers only this thread; the main thread can still call Invoke
                // at the end of the test.
                AppContext.ProhibitInvokeFromThisThread();
                invokeFailure = Record.Exception(() => AppContext.Invoke(new Action(() => { })));
                flushFailure = Record.Exception(() => AppContext.FlushQueue());
                // BeginInvoke remains allowed from a prohibited thread; Invoke and FlushQueue
                // throw InvalidOperationException.
                AppContext.BeginInvoke(new Action(() => begun = true));
            });
            thread.Start();
            thread.Join();

            Assert.IsType<InvalidOperationException>(invokeFailure);
            Assert.IsType<InvalidOperationException>(flushFailure);
            Assert.True(begun);
            // This call shows the prohibition did not carry over to the test's own thread.
            AppContext.Invoke(new Action(() => { }));
        }

        [Fact]
        public void AppContext_HostQueueRunsOnFlushAndReportsWrappedFailures()
        {
            var queue = new Queue<Action>();
            var reporter = new RecordingReporter();
            // run executes the delegate at once, enqueue defers it into the local queue, and
            // drainThenRun empties the queue before running its own delegate.
            AppContextCallback run = (m, a) => m.DynamicInvoke(a);
            AppContextCallback enqueue = (m, a) => queue.Enqueue(() => m.DynamicInvoke(a));
            AppContextCallback drainThenRun = (m, a) =>
            {
                while (queue.Count > 0) queue.Dequeue()();
                m.DynamicInvoke(a);
            };
            // The queued items run only when FlushQueue is called, and drainThenRun is the only
            // callback that dequeues. The last argument receives failure reports.
            AppContext.Initialize(run, (m, a) => m.DynamicInvoke(a), drainThenRun, enqueue, enqueue, reporter);
            try
            {
                var seen = new List<object>();
                AppContext.BeginInvoke(new Action<object>(seen.Add), "first");
                AppContext.SynchronizationContext.Post(seen.Add, "posted");
                AppContext.BeginInvokeAtLowPriority(new Action<object>(seen.Add), "low");
                // Nothing has run yet, because all three requests were queued.
                Assert.Empty(seen);

                AppContext.FlushQueue();
                // Flushing runs the items in the order they were queued.
                Assert.Equal(new object[] { "first", "posted", "low" }, seen);

                Assert.Throws<ContextInvocationException>(
                    () => AppContext.InvokeAtLowPriority(new Action(() => { throw new TimeoutException(); })));
                // Besides being thrown wrapped, the failure is passed to the reporter once, as the
                // original exception with status Wrapped.
                Assert.IsType<TimeoutException>(reporter.Handled.Single().Key);
                Assert.Equal(ExceptionStatus.Wrapped, reporter.Handled.Single().Value);
            }
            finally
            {
                // Every callback is set back to immediate execution with no reporter, so later
                // tests in the collection see delegates run at once.
                AppContext.Initialize(run, (m, a) => m.DynamicInvoke(a), run, run, run, null);
            }
        }

        private sealed class RecordingReporter : IExceptionReporter
        {
            /// <summary>
            /// Keeps each HandleException call in arrival order, so the test can inspect the
            /// exception and its status.
            /// </summary>
            public readonly List<KeyValuePair<Exception, ExceptionStatus>> Handled = new List<KeyValuePair<Exception, ExceptionStatus>>();

            public bool VerboseMode { get; set; }

            public Dictionary<ExceptionStatus, ExceptionHandlingOptions> Settings
            {
                get { return new Dictionary<ExceptionStatus, ExceptionHandlingOptions>(); }
            }

            public void ResetSettings()
            {
            }

            public void HandleException(Exception ex, ExceptionStatus status)
            {
                Handled.Add(new KeyValuePair<Exception, ExceptionStatus>(ex, status));
            }

            public void SetHandlingOptions(ExceptionStatus status, ExceptionHandlingOptions options)
            {
            }
        }
    }
}
