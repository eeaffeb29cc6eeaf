/*
 * Checks that the default logger from LoggerFactory writes through System.Diagnostics.Trace,
 * catching its output with a listener attached only for the test.
 */
using System;
using System.Diagnostics;
using System.IO;
using GALRARIX.CommonComponents.Logging;
using Xunit;

namespace Program.Tests
{
    public class LoggingTests
    {
        [Fact]
        public void DefaultLoggerWritesCategoryMessageAndExceptionToTrace()
        {
            var writer = new StringWriter();
            var listener = new TextWriterTraceListener(writer);
            Trace.Listeners.Add(listener);
            try
            {
                LoggerFactory.Logger.Error("reader lost", new InvalidOperationException("port closed"));
                LoggerFactory.Logger.Warning("low disk");
                Trace.Flush();
            }
            finally
            {
                // The listener is removed in finally so a failing call does not leave it in the
                // process-wide Trace.Listeners.
                Trace.Listeners.Remove(listener);
            }

            var output = writer.ToString();
            // An error entry puts the exception's text on the line after its message.
            Assert.Contains("Error: reader lost" + Environment.NewLine + "System.InvalidOperationException: port closed", output);
            Assert.Contains("Warning: low disk", output);
        }
    }
}
