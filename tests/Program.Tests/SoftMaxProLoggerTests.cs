/*
 * Checks how SmpLogger turns its calls into entries on the process-wide LoggerFactory.Logger:
 * which level each method reaches, how Trace joins its details, what Error appends, and where the
 * log folder lies. Each test routes its calls through Capture, which installs a recorder for one
 * action and then puts the earlier logger back.
 */
using System;
using System.Collections.Generic;
using GALRARIX.CommonComponents.Logging;
using SoftMaxPro.Logger;
using Xunit;

namespace Program.Tests
{
    // The tests swap the process-wide logger, so they run alone.
    [CollectionDefinition(nameof(SoftMaxProLoggerTests), DisableParallelization = true)]
    [Collection(nameof(SoftMaxProLoggerTests))]
    public class SoftMaxProLoggerTests
    {
        /// <summary>
        /// Records each call as its level name, a colon and the message; exceptions are dropped, so
        /// the tests compare only text.
        /// </summary>
        private class RecordingLog : ISoftwareLog
        {
            public readonly List<string> Entries = new List<string>();
            public void Info(string logMessage) { Entries.Add("Info:" + logMessage); }
            public void Debug(string logMessage) { Entries.Add("Debug:" + logMessage); }
            public void Debug(string logMessage, Exception exception) { Entries.Add("Debug:" + logMessage); }
            public void Error(string logMessage, Exception exception) { Entries.Add("Error:" + logMessage); }
            public void Error(string logMessage) { Entries.Add("Error:" + logMessage); }
            public void Fatal(string logMessage, Exception exception) { Entries.Add("Fatal:" + logMessage); }
            public void Fatal(string logMessage) { Entries.Add("Fatal:" + logMessage); }
            public void Warning(string logMessage) { Entries.Add("Warning:" + logMessage); }
        }

        private static List<string> Capture(Action log)
        {
            // The current logger is saved before the swap and restored in finally, so a failing
            // action still leaves the process-wide logger as it was.
            var previous = LoggerFactory.Logger;
            var recorder = new RecordingLog();
            LoggerFactory.Logger = recorder;
            try
            {
                log();
            }
            finally
            {
                LoggerFactory.Logger = previous;
            }
            return recorder.Entries;
        }

        [Fact]
        public void TraceAppendsDetailsOnlyWhenGiven()
        {
            var entries = Capture(() =>
            {
                // With details, Trace logs the message, a comma and a space, then the details;
                // with null it logs the message alone, both at Info.
                SmpLogger.Trace(TraceEventId.FileOpen, "opened", "a.sda");
                SmpLogger.Trace(TraceEventId.FileOpen, "opened", null);
            });

            Assert.Equal(new[] { "Info:opened, a.sda", "Info:opened" }, entries);
        }

        [Fact]
        public void SeverityMethodsReachTheirLevelsAndErrorAddsCategory()
        {
            var entries = Capture(() =>
            {
                SmpLogger.Debug(TraceEventId.ReadStart, "d");
                SmpLogger.Warn("w");
                SmpLogger.Error("e");
                SmpLogger.Fatal("f");
            });

            // Warn reaches Warning, and only Error adds the category and priority lines.
            Assert.Equal(new[] { "Debug:d", "Warning:w", @"Error:e, Category: Error\r\nPriority: 4\r\n", "Fatal:f" }, entries);
        }

        [Fact]
        public void LogFolderIsLogUnderVersionedProgramDataFolder()
        {
            var dataFolder = SMPLoggerSetup.GetSmpApplicationDataFolder();

            // StartsWith leaves room for the versioned folder name that follows SMP.
            Assert.StartsWith(Environment.GetFolderPath(Environment.SpecialFolder.CommonApplicationData) + @"\IxleRix\SMP", dataFolder);
            Assert.Equal(dataFolder + @"\Log", SMPLoggerSetup.GetLogFolder());
        }
    }
}
