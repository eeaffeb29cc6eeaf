/*
 * Tests ExceptionLogger.LogException, which writes a formatted exception chain through whatever
 * logger LoggerFactory.Logger holds. A recorder that keeps only Error messages is swapped into
 * that static property, and the previous logger is restored in a finally block. The second test
 * formats an exception directly with AppTextExceptionFormatter and checks its Additional Info
 * section.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using GALRARIX.CommonComponents.Logging;
using GALRARIX.ExceptionLogging;
using Xunit;

namespace Program.Tests
{
    // The tests swap the process-wide logger, so they run alone.
    [CollectionDefinition(nameof(ExceptionLoggingTests), DisableParallelization = true)]
    [Collection(nameof(ExceptionLoggingTests))]
    public class ExceptionLoggingTests
    {
        private class RecordingLog : ISoftwareLog
        {
            public readonly List<string> Errors = new List<string>();
            public void Info(string logMessage) { }
            public void Debug(string logMessage) { }
            public void Debug(string logMessage, Exception exception) { }
            /// <summary>
            /// Only the two Error overloads record, so the assertions see error-level output alone.
            /// </summary>
            public void Error(string logMessage, Exception exception) { Errors.Add(logMessage); }
            public void Error(string logMessage) { Errors.Add(logMessage); }
            public void Fatal(string logMessage, Exception exception) { }
            public void Fatal(string logMessage) { }
            public void Warning(string logMessage) { }
        }

        /// <summary>
        /// Throwing fills in StackTrace, which a never-thrown exception lacks, so the formatted
        /// "StackTrace : " line has content.
        /// </summary>
        private static Exception Thrown(Exception exception)
        {
            try
            {
                throw exception;
            }
            catch (Exception caught)
            {
                return caught;
            }
        }

        [Fact]
        public void LogExceptionWritesTheFormattedChainAtErrorLevel()
        {
            var previous = LoggerFactory.Logger;
            var recorder = new RecordingLog();
            LoggerFactory.Logger = recorder;
            try
            {
                ExceptionLogger.LogException(Thrown(new InvalidOperationException("outer failed", new ArgumentException("inner bad"))));
                // A null exception logs nothing; Assert.Single below would fail on a second entry.
                ExceptionLogger.LogException(null);
            }
            finally
            {
                // Restored even when a call above throws, so later tests get the original logger
                // back.
                LoggerFactory.Logger = previous;
            }

            var text = Assert.Single(recorder.Errors);
            Assert.StartsWith("Exception_caught" + Environment.NewLine + Environment.NewLine, text);
            Assert.Contains("Type : System.InvalidOperationException" + Environment.NewLine, text);
            Assert.Contains("Message : outer failed", text);
            Assert.Contains("StackTrace : ", text);
            // The inner exception's lines repeat the same layout, indented by a tab.
            Assert.Contains("\tType : System.ArgumentException" + Environment.NewLine, text);
            Assert.Contains("\tMessage : inner bad", text);
        }

        [Fact]
        public void AdditionalInfoLeavesOutTheTimeStamp()
        {
            var writer = new StringWriter();
            var formatter = new AppTextExceptionFormatter(writer, Thrown(new IOException("disk")));
            // An entry added before Format appears among the Additional Info lines.
            formatter.AdditionalInfo.Add("Document", "plate1.sda");

            formatter.Format();

            var lines = writer.ToString().Split(new[] { Environment.NewLine }, StringSplitOptions.None);
            // Takes the lines after the heading for as long as they look like "key: value".
            var info = lines.SkipWhile(l => l != "Additional Info:").Skip(1).TakeWhile(l => l.Contains(": ")).ToList();
            Assert.Contains("Document: plate1.sda", info);
            Assert.Contains(info, l => l.StartsWith("MachineName: "));
            Assert.DoesNotContain(info, l => l.StartsWith("TimeStamp"));
            // A rule of 80 dashes stands directly above the heading.
            Assert.Equal("--------------------------------------------------------------------------------",
                lines[Array.IndexOf(lines, "Additional Info:") - 1]);
        }
    }
}
