/*
 * Builds a three-link chain of TestError objects, each holding its cause in LastError, and checks
 * that ComponentException reports the error it was given as the last error and follows LastError
 * down to the root for the first error.
 */
using System;
using GALRARIX.CommonComponents.ErrorHandling;
using Xunit;

namespace Program.Tests
{
    public class ErrorHandlingInterfacesTests
    {
        /// <summary>
        /// Only ErrorID and LastError carry values; its own FirstError is null, so the root found
        /// below comes from walking LastError.
        /// </summary>
        private class TestError : IComponentError
        {
            public TestError(int errorId, IComponentError cause)
            {
                ErrorID = errorId;
                LastError = cause;
            }

            public string ComponentID { get { return "Test"; } }
            public object[] ErrorArgs { get { return null; } }
            public IComponentError LastError { get; private set; }
            public IComponentError FirstError { get { return null; } }
            public Exception ErrorException { get { return null; } }
            public int ErrorID { get; private set; }
        }

        [Fact]
        public void ComponentExceptionGivesTheHeldErrorLastAndTheRootCauseFirst()
        {
            var root = new TestError(1, null);
            var head = new TestError(3, new TestError(2, root));

            IComponentException exception = new ComponentException(head);

            Assert.Same(head, exception.GetLastError());
            Assert.Same(root, exception.GetFirstError());
            // With no held error there is no chain to walk, and the first error is null.
            Assert.Null(new ComponentException(null).GetFirstError());
        }
    }
}
