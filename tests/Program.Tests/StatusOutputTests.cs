/*
 * Exercises status logging on log4net: a StatusLog wrapper writing into a MemoryAppender that
 * MemoryStatusAppender reads, and the static StatusOutputManager, which sets the log file,
 * threshold and maximum size and writes them into a log4net configuration file. The first test
 * uses its own repository with a GUID name, apart from the global one. The second works on the
 * manager's global state in order: the log file is set before ConfigureAndWatch creates the
 * configuration file, and the first log is read only after Shutdown.
 */
using System;
using System.Globalization;
using System.IO;
using System.Threading;
using BelleRo.StatusOutput;
using log4net;
using log4net.Appender;
using log4net.Config;
using Xunit;

namespace Program.Tests
{
    public class StatusOutputTests
    {
        [Fact]
        public void StatusLogReachesMemoryAppenderWithInvariantFormattingAndDropsUnknownLevels()
        {
            var repository = LogManager.CreateRepository("StatusOutputTests." + Guid.NewGuid());
            var memoryAppender = new MemoryAppender();
            BasicConfigurator.Configure(repository, memoryAppender);
            var log = new StatusLog(LogManager.GetLogger(repository.Name, "StatusOutputTests"));
            var status = new MemoryStatusAppender(memoryAppender);

            log.Error("broken", new InvalidOperationException("bad value"));
            Assert.Equal("broken", status.LastStatusMessage);
            Assert.Contains("bad value", status.LastExceptionMessage);

            var culture = Thread.CurrentThread.CurrentCulture;
            // German culture writes 1.5 as "1,5", so the expected "value 1.5" shows that
            // formatting uses the invariant culture; the old culture is restored in finally for
            // later tests.
            Thread.CurrentThread.CurrentCulture = new CultureInfo("de-DE");
            try
            {
                log.DebugFormat("value {0}", 1.5);
            }
            finally
            {
                Thread.CurrentThread.CurrentCulture = culture;
            }
            Assert.Equal("value 1.5", status.LastStatusMessage);

            // 42 is no defined level, so the message is dropped and the last status is still
            // "value 1.5".
            log.LogAtLevel((LogLevel)42, "dropped");
            Assert.Equal("value 1.5", status.LastStatusMessage);
            // A null appender gives a null last message instead of throwing.
            Assert.Null(new MemoryStatusAppender(null).LastStatusMessage);
        }

        [Fact]
        public void ManagerKeepsStatusInMemoryAndWritesItsSettingsToTheConfigurationFile()
        {
            StatusOutputManager.ConfigureMemoryAppender();
            StatusOutputManager.GetLoggerByName("StatusOutputTests").Info("hello");
            Assert.Equal("hello", new MemoryStatusAppender(StatusOutputManager.FindMemoryStatusAppender()).LastStatusMessage);

            var folder = Path.Combine(Path.GetTempPath(), "StatusOutputTests." + Guid.NewGuid());
            var configFile = Path.Combine(folder, "config", "log4net.config");
            var firstLog = Path.Combine(folder, "first.log");
            var secondLog = Path.Combine(folder, "second.log");
            string reported = null;
            StatusOutputManager.ChangeLogFile(firstLog, f => reported = f);
            Assert.Equal(firstLog, reported);

            reported = null;
            StatusOutputManager.ConfigureAndWatch(configFile, f => reported = f);
            // The file name already set, firstLog, is reported again and written into the new
            // configuration file as a value attribute.
            Assert.Equal(firstLog, reported);
            Assert.Contains("value=\"" + firstLog + "\"", File.ReadAllText(configFile));

            // Each setter rewrites the configuration file, which the checks below read back.
            StatusOutputManager.SetThreshold((int)LogLevel.Error);
            StatusOutputManager.SetFileMaximumSize(2048);
            Assert.Equal((int)LogLevel.Error, StatusOutputManager.Threshold);
            Assert.Equal(2048, StatusOutputManager.MaximumFileSize);
            var text = File.ReadAllText(configFile);
            Assert.Contains("<level value=\"ERROR\" />", text);
            // The size is written in kilobytes: 2048 becomes "2048KB".
            Assert.Contains("value=\"2048KB\"", text);
            var logger = StatusOutputManager.GetLoggerByName("StatusOutputTests");
            // Info lies below the Error threshold and must not reach the first log; the Error
            // message must.
            logger.Info("below the threshold");
            logger.Error("at the threshold");

            StatusOutputManager.SetThreshold(99);
            // 99 matches no level, so the threshold falls back to Debug, and that is written to
            // the file as well.
            Assert.Equal((int)LogLevel.Debug, StatusOutputManager.Threshold);
            Assert.Contains("<level value=\"DEBUG\" />", File.ReadAllText(configFile));

            StatusOutputManager.ChangeLogFile(secondLog, f => reported = f);
            Assert.Equal(secondLog, reported);
            Assert.Equal(secondLog, StatusOutputManager.OutputLogFileName);
            Assert.Contains("value=\"" + secondLog + "\"", File.ReadAllText(configFile));

            reported = null;
            StatusOutputManager.ChangeLogFile(secondLog, f => reported = f);
            // Setting the current file again does not call the callback.
            Assert.Null(reported);

            StatusOutputManager.Shutdown();
            var firstText = File.ReadAllText(firstLog);
            Assert.Contains("ERROR StatusOutputTests - at the threshold", firstText);
            Assert.DoesNotContain("below the threshold", firstText);
            Directory.Delete(folder, true);
        }
    }
}
