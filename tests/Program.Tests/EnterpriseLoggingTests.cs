/*
 * Writes through the enterprise logger to a uniquely named temporary file and reads the file back,
 * looking for one line per level, then checks the plain-text message formatter on its own. The
 * file is deleted before the assertions run, so a failing assertion does not leave it behind.
 */
using System;
using System.IO;
using GALRARIX.CommonComponents.Logging;
using GALRARIX.EnterpriseLoggingFramework;
using Xunit;

namespace Program.Tests
{
    public class EnterpriseLoggingTests
    {
        [Fact]
        public void EnterpriseLoggerWritesEachLevelAndTheExceptionToTheFileItIsGiven()
        {
            // The program's start hands its data folder's rollingtrace_ut.log to the factory.
            string logFile = Path.Combine(Path.GetTempPath(), "rollingtrace_ut." + Guid.NewGuid().ToString("N") + ".log");
            ISoftwareLog log = SoftwareLoggerFactory.GetEnterpriseLogger(logFile);

            log.Info("started");
            log.Debug("polling");
            log.Warning("low disk");
            // The exception's type and message are expected on the line right after the error
            // message.
            log.Error("reader lost", new InvalidOperationException("port closed"));
            log.Fatal("stopping");

            string text = File.ReadAllText(logFile);
            File.Delete(logFile);
            Assert.Contains("[Info] Message: started", text);
            Assert.Contains("[Debug] Message: polling", text);
            Assert.Contains("[Warning] Message: low disk", text);
            Assert.Contains("[Error] Message: reader lost" + Environment.NewLine + "System.InvalidOperationException: port closed", text);
            Assert.Contains("[Fatal] Message: stopping", text);
            // No configuration-lookup failure text may appear anywhere in the file.
            Assert.DoesNotContain("not found in the configuration", text);
            // The factory is expected to return the same logger instance for the same file path.
            Assert.Same(log, new SoftwareLoggerFactory().GetLogger(logFile));
        }

        [Fact]
        public void MessageFormatterGivesTheEntryAsText()
        {
            // The last three arguments come back as category, priority and event id in the
            // formatted text.
            string text = MessageFormatterFactory.GetMessageFormatter(false).FormatLogMessage("plate read", "Reader", 2, 7);

            Assert.Contains("Message: plate read", text);
            Assert.Contains("Category: Reader", text);
            Assert.Contains("Priority: 2", text);
            Assert.Contains("EventId: 7", text);
        }
    }
}
