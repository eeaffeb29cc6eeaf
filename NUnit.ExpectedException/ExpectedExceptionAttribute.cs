// Stands in for NUnit 2's [ExpectedException], which NUnit 3 dropped: the first commit's NUnit 2
// tests (135, 162, ...) keep their attribute, and the test passes only when the method throws
// exactly that exception type, as under NUnit 2.
using System;
using NUnit.Framework.Interfaces;
using NUnit.Framework.Internal;
using NUnit.Framework.Internal.Commands;

namespace NUnit.Framework
{
    /// <summary>
    /// Methods only, once per method.
    /// </summary>
    [AttributeUsage(AttributeTargets.Method, AllowMultiple = false, Inherited = false)]
    public class ExpectedExceptionAttribute : NUnitAttribute, IWrapTestMethod
    {
        private readonly Type expectedExceptionType;

        public ExpectedExceptionAttribute(Type exceptionType)
        {
            expectedExceptionType = exceptionType;
        }

        /// <summary>
        /// NUnit calls Wrap while building the test's command chain, so the test method runs inside
        /// ExpectedExceptionCommand.Execute.
        /// </summary>
        public TestCommand Wrap(TestCommand command)
        {
            return new ExpectedExceptionCommand(command, expectedExceptionType);
        }

        private class ExpectedExceptionCommand : DelegatingTestCommand
        {
            private readonly Type expectedType;

            public ExpectedExceptionCommand(TestCommand innerCommand, Type expectedType)
                : base(innerCommand)
            {
                this.expectedType = expectedType;
            }

            /// <summary>
            /// The inner command's result is ignored; only the type of the thrown exception decides
            /// pass or fail.
            /// </summary>
            public override TestResult Execute(TestExecutionContext context)
            {
                Type caughtType = null;
                try
                {
                    innerCommand.Execute(context);
                }
                catch (Exception ex)
                {
                    // NUnit rethrows a test method's exception wrapped in an NUnitException, so
                    // the inner exception is unwrapped to compare the test's own type.
                    if (ex is NUnitException && ex.InnerException != null)
                        ex = ex.InnerException;
                    caughtType = ex.GetType();
                }

                // The comparison is by exact type, so a derived exception fails. For example, an
                // ArgumentNullException thrown where ArgumentException is expected gives "Expected
                // ArgumentException but got ArgumentNullException".
                if (caughtType == expectedType)
                    context.CurrentResult.SetResult(ResultState.Success);
                else if (caughtType != null)
                    context.CurrentResult.SetResult(ResultState.Failure,
                        string.Format("Expected {0} but got {1}", expectedType.Name, caughtType.Name));
                else
                    context.CurrentResult.SetResult(ResultState.Failure,
                        string.Format("Expected {0} but no exception was thrown", expectedType.Name));
                // Returns the result just set on the execution context.
                return context.CurrentResult;
            }
        }
    }
}
