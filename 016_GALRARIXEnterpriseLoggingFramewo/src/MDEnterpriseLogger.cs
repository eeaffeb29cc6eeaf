/*
 * Writes log entries through Enterprise Library, using one category per level. At construction it
 * prepares the data-folder variables, stores the log name and creates the log folders. Only when
 * the configuration file has no logging section does it also build a rolling-file writer by hand.
 * Each write then goes to that writer if it was built, to System.Diagnostics.Trace and to the
 * static Logger, which follows the configuration. The log name and writer are static, so every
 * instance shares them.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;

using GALRARIX.CommonComponents;
using GALRARIX.CommonComponents.Logging;

using Microsoft.Practices.EnterpriseLibrary.Common.Configuration;
using Microsoft.Practices.EnterpriseLibrary.Logging;
using Microsoft.Practices.EnterpriseLibrary.Logging.Configuration;
using Microsoft.Practices.EnterpriseLibrary.Logging.Filters;
using Microsoft.Practices.EnterpriseLibrary.Logging.Formatters;
using Microsoft.Practices.EnterpriseLibrary.Logging.TraceListeners;

namespace GALRARIX.EnterpriseLoggingFramework
{
    internal class MDEnterpriseLogger : ISoftwareLog
    {
        private static string s_logName;
        /// <summary>
        /// Built once, by the first logger after its log name is set; it is null whenever the
        /// configuration file has a logging section.
        /// </summary>
        private static LogWriter s_writer;

        public MDEnterpriseLogger(string logFolder)
        {
            // The variables are set first, since the folder paths resolved next may refer to them.
            LoggerAppEnvironment.EnableAppDataEnvironment();
            LoggerAppEnvironment.EnableProgramDataEnvironment();
            // The name must be stored before the folders and writer are built, because both read
            // it.
            SetLogName(logFolder);
            CreateFoldersForLogs();
            s_writer = GetLogWriterWhenNoConfig();
        }

        private static void CreateFoldersForLogs()
        {
            if (!LoggerSetup.IsLogAppConfig())
            {
                // Without a logging section, the folder of the stored log name is created; with
                // one, the folders of the configured listeners are created instead.
                string dataFolder = Path.GetDirectoryName(s_logName);
                FileFolderUtility.CreateAndShareFolder(dataFolder);
                return;
            }

            LoggerSetup.CreateLogFoldersFromAppConfig();
        }

        public void SetLogName(string logFolder)
        {
            s_logName = logFolder;
        }

        private static string GetLogFileName()
        {
            // A null or empty name falls back to rollingtrace_ut.log in the program data
            // application folder.
            if (string.IsNullOrEmpty(s_logName))
            {
                string programDataPath = ApplicationHelper.GetProgramDataApplicationFolder(true);
                string rollingTracePath = Path.Combine(programDataPath,
                                                       "rollingtrace_ut.log");
                return rollingTracePath;
            }

            return s_logName;
        }

        /// <summary>
        /// Builds a writer by hand that sends "TestTrace" entries and those of the logger's levels
        /// to a rolling file.
        /// </summary>
        private static LogWriter GetLogWriterWhenNoConfig()
        {
            var ConfigurationSource = new SystemConfigurationSource();
            LoggingSettings loggingSetting =
                LoggingSettings.GetLoggingSettings(ConfigurationSource);

            if (loggingSetting != null)
            {
                // With a logging section present, no writer is built and entries reach the file
                // only through the static Logger.
                return null;
            }

            string logFileName = GetLogFileName();
            var loggerTextFormatter = new TextFormatter(
                "[{timestamp(local)}] [{eventid}] [{category}] Message: {message}");

            // There is no header or footer, and the file rolls over only at 2000 KB, never on a
            // time interval. A rolled file whose timestamped name already exists is overwritten.
            var rollingTrace = new RollingFlatFileTraceListener(logFileName, string.Empty, string.Empty,
                                                                loggerTextFormatter, 2000,
                                                                "yyyyMMdd-HHmm",
                                                                RollFileExistsBehavior.Overwrite,
                                                                RollInterval.None);
            var myCategorySource1 = new LogSource("TestTrace",
                                                  SourceLevels.All);
            myCategorySource1.Listeners.Add(rollingTrace);

            // All events and unmatched entries go to an empty "Dummy" source, so the file gets the
            // entries of the categories below and the writer's own errors.
            var notProcessedTraceSource = new LogSource("Dummy");
            var traceSources = new Dictionary<string, LogSource>();
            traceSources.Add("TestTrace", myCategorySource1);
            // The levels the logger writes under are categories of the same source.
            foreach (string category in new[] { "Info", "Debug", "Warning", "Error", "Fatal" })
            {
                traceSources.Add(category, myCategorySource1);
            }

            // With no filters, no entry is dropped. "TestTrace" is the default category, tracing
            // is off, and a warning is logged when an entry's categories match no source.
            var logWriter = new LogWriterImpl(new ILogFilter[] { }, traceSources, notProcessedTraceSource,
                                              notProcessedTraceSource, myCategorySource1,
                                              "TestTrace", false, true);
            return logWriter;
        }

        private static void WriteIntoLog(string logMessage, string category, Exception exception = null)
        {
            // The exception, when there is one, follows the message on the next line.
            if (exception != null)
            {
                // For example, "Save failed" with an IOException becomes "Save failed", a newline,
                // then the exception's ToString text.
                logMessage += Environment.NewLine + exception;
            }

            // Severity is always Information; the level survives only as the category, so Error
            // calls give the category "Error".
            var entry = new LogEntry { Message = logMessage, Severity = TraceEventType.Information };
            entry.Categories.Clear();
            entry.Categories.Add(category);

            // A null writer means the configuration file drives logging, so only the calls below
            // run.
            if (s_writer!= null)
            {
                s_writer.Write(entry);
            }

            Trace.WriteLine(String.Concat(entry.TimeStamp.ToLocalTime(), " ", entry.Severity,
                                  ": ", entry.Message));
            // Every entry is also passed to the static Logger, whatever the writer above did.
            Logger.Write(entry);
        }

        /// <summary>
        /// Each level method passes a category name that matches a source registered in
        /// GetLogWriterWhenNoConfig.
        /// </summary>
        public void Info(string logMessage)
        {
            const string Category = "Info";
            WriteIntoLog(logMessage, Category);
        }

        public void Debug(string logMessage)
        {
            const string Category = "Debug";
            WriteIntoLog(logMessage, Category);
        }

        public void Debug(string logMessage, Exception exception)
        {
            const string Category = "Debug";
            WriteIntoLog(logMessage, Category, exception);
        }

        public void Error(string logMessage, Exception exception)
        {
            const string Category = "Error";
            WriteIntoLog(logMessage, Category, exception);
        }

        public void Error(string logMessage)
        {
            const string Category = "Error";
            WriteIntoLog(logMessage, Category);
        }

        public void Fatal(string logMessage, Exception exception)
        {
            const string Category = "Fatal";
            WriteIntoLog(logMessage, Category, exception);
        }

        public void Fatal(string logMessage)
        {
            const string Category = "Fatal";
            WriteIntoLog(logMessage, Category);
        }

        public void Warning(string logMessage)
        {
            const string Category = "Warning";
            WriteIntoLog(logMessage, Category);
        }
    }
}
