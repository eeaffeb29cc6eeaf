/*
 * Checks CompletedAsyncResult, an IAsyncResult that is already finished when built: the callback
 * runs inside the constructor and receives the result itself, the wait handle is already set, and
 * End returns the value once and throws on a second call or when asked for the wrong value type.
 * An exception thrown by the callback comes out of the constructor wrapped in
 * InvalidProgramException.
 */
using System;
using GALRARIX.Workflow;
using Xunit;

namespace Program.Tests
{
    public class WorkflowTests
    {
        [Fact]
        public void CompletedAsyncResultCallsBackAtOnceAndEndsOnlyOnce()
        {
            IAsyncResult seen = null;
            var result = new CompletedAsyncResult<bool>(true, ar => seen = ar, "state");

            Assert.Same(result, seen);
            Assert.True(result.IsCompleted && result.CompletedSynchronously);
            Assert.True(result.AsyncWaitHandle.WaitOne(0));
            Assert.True(CompletedAsyncResult<bool>.End(result));
            Assert.Throws<InvalidOperationException>(() => CompletedAsyncResult<bool>.End(result));
            Assert.Throws<ArgumentException>(() => CompletedAsyncResult<int>.End(new CompletedAsyncResult<bool>(true, null, null)));
        }

        [Fact]
        public void ThrowingCallbackSurfacesFromConstructor()
        {
            var error = Assert.Throws<InvalidProgramException>(() => new CompletedAsyncResult<bool>(true, ar => throw new TimeoutException(), null));

            Assert.IsType<TimeoutException>(error.InnerException);
        }
    }
}
