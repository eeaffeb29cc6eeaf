using System;
using System.IO;
using GALRARIX.CommonComponents;
using GALRARIX.CommonComponents.Logging;
using GALRARIX.EnterpriseLoggingFramework;
using Xunit;

namespace Program.Tests
{
    public class EnterpriseLoggingTests
    {
        [Fact]
        public void GetLoggerWritesFormattedEntriesToTheRollingFile()
        {
            // The application's ProgramData folder exists, as the installer leaves it (making it
            // here would also set its Windows access rules, which Mono does not support).
            string programData = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.CommonApplicationData),
                                              ApplicationHelper.GetCompanyName(), ApplicationHelper.GetApplicationName(true));
            Directory.CreateDirectory(programData);
            string logFile = Path.Combine(Path.GetTempPath(), "rollingtrace_ut.log");
            ISoftwareLog log = new SoftwareLoggerFactory().GetLogger(logFile);
            string marker = Guid.NewGuid().ToString("N");

            log.Error("failed " + marker);

            // With no logging configuration the logger writes to rollingtrace_ut.log in the
            // application's ProgramData folder.
            string written = Path.Combine(programData, "rollingtrace_ut.log");
            string text = File.ReadAllText(written);
            int at = text.IndexOf("Message: failed " + marker, StringComparison.Ordinal);
            Assert.True(at >= 0, text);
            Assert.Contains("Category: Error", text.Substring(at));
            Assert.Same(log, SoftwareLoggerFactory.GetEnterpriseLogger(logFile));
        }

        [Fact]
        public void MessageFormatterGivesTheEntryAsText()
        {
            string text = MessageFormatterFactory.GetMessageFormatter(false).FormatLogMessage("plate read", "Reader", 2, 7);

            Assert.Contains("Message: plate read", text);
            Assert.Contains("Category: Reader", text);
            Assert.Contains("Priority: 2", text);
            Assert.Contains("EventId: 7", text);
        }
    }
}
