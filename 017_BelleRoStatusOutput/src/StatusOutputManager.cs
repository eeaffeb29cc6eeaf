/*
 * Holds the logging settings (threshold, log file path, maximum file size, debug-output flag and
 * configuration file path) in static fields and turns them into a log4net XML configuration file
 * that log4net loads and watches. ConfigureAndWatch must run first: it records the configuration
 * path, writes the file only if none exists yet, and loads it. After that, each setter that
 * actually changes a value rewrites the whole file from the current fields and reloads it. Before
 * that call the setters only update fields. Loggers are handed out as StatusLog wrappers, and
 * Shutdown closes file appenders before stopping log4net.
 */
using System;
using System.Diagnostics.CodeAnalysis;
using System.Linq;
using System.IO;
using System.Xml;
using System.Reflection;
using log4net;
using log4net.Appender;
using log4net.Config;
using log4net.Core;
using log4net.Layout;

namespace BelleRo.StatusOutput
{
    public static class StatusOutputManager
    {
        #region Public Properties

        public static string DefaultConfigurationFileName
        {
            get { return UserStrings.DefaultStatusOutputConfigurationFileName; }
        }

        public static string DefaultLogFileName
        {
            get { return UserStrings.DefaultLogFileName; }
        }

        /// <summary>
        /// Starts as the default log file name in the temporary folder and changes only through
        /// ChangeLogFile; it is not read back from a loaded configuration file.
        /// </summary>
        public static string OutputLogFileName
        {
            get { return s_logFileName; }
        }

        public static int Threshold
        {
            get
            {
                // Converts the stored level name back to a LogLevel number; "DEBUG" and any
                // unexpected string fall to Debug (0), while "WARN" gives 2.
                switch (s_threshold)
                {
                    case "FATAL":
                        return (int)LogLevel.Fatal;
                    case "ERROR":
                        return (int)LogLevel.Error;
                    case "WARN":
                        return (int)LogLevel.Warn;
                    case "INFO":
                        return (int)LogLevel.Info;
                    default:
                        return (int)LogLevel.Debug;
                }
            }
        }

        public static int MaximumFileSize
        {
            get { return s_maximumFileSizeInKBytes; }
        }

        /// <summary>
        /// Set only by ShowDebugOutput; when true, the generated configuration adds a debug-output
        /// appender beside the rolling file appender.
        /// </summary>
        public static bool EnableDebugOutput { get; private set; }

        #endregion

        #region Public Methods

        /// <summary>
        /// Supplies the configuration path the setters write to, so it must run before they affect
        /// log4net; an existing file is loaded as it stands, a missing one is generated from the
        /// current fields first.
        /// </summary>
        public static void ConfigureAndWatch(string fileName, Action<string> logFileAction)
        {
            _ChangeConfigurationFile(fileName);

            var appenders = LogManager.GetRepository().GetAppenders();
            // Non-file appenders become null and are dropped; a null logFileAction also empties
            // the sequence, so no callback runs. Reported paths come from the loaded configuration
            // and can differ from OutputLogFileName.
            var fileAppenders = appenders.Select(appender => appender as FileAppender)
                                         .Where(fileAppender => fileAppender != null && logFileAction != null);
            foreach (var fileAppender in fileAppenders)
            {
                logFileAction(fileAppender.File);
            }
        }

        public static void ChangeLogFile(string fileName, Action<string> logFileAction)
        {
            // An empty name or the current name does nothing, and logFileAction is not called.
            if (!String.IsNullOrEmpty(fileName) && (s_logFileName != fileName))
            {
                s_logFileName = fileName;
                // Logged before the rewrite, so the message goes to the appenders of the
                // configuration still active, normally the previous log file.
                GetLoggerByType(MethodBase.GetCurrentMethod().DeclaringType).InfoFormat("Changing log file to: {0}", fileName);
                _UpdateConfigurationFile();
                logFileAction(s_logFileName);
            }
        }

        public static void ShowDebugOutput(bool isShown)
        {
            // Only a real change rewrites the configuration; repeating the current value is a
            // no-op.
            if (EnableDebugOutput != isShown)
            {
                EnableDebugOutput = isShown;
                _UpdateConfigurationFile();
            }
        }

        public static void SetThreshold(int level)
        {
            string new_threshold;
            // The int is cast to LogLevel, so an out-of-range value such as 7 or -1 lands in the
            // default branch and becomes "DEBUG", the most verbose level.
            switch ((LogLevel)level)
            {
                case LogLevel.Fatal:
                    new_threshold = "FATAL";
                    break;
                case LogLevel.Error:
                    new_threshold = "ERROR";
                    break;
                case LogLevel.Warn:
                    new_threshold = "WARN";
                    break;
                case LogLevel.Info:
                    new_threshold = "INFO";
                    break;
                default:
                    new_threshold = "DEBUG";
                    break;
            }

            // Comparing names means setting the same level twice, or two inputs that both map to
            // DEBUG, skips the file rewrite.
            if (new_threshold != s_threshold)
            {
                s_threshold = new_threshold;
                _UpdateConfigurationFile();
            }
        }

        public static void ConfigureMemoryAppender()
        {
            // Added to the root logger through BasicConfigurator and keeps events of every level;
            // a warning renders as "WARN  text" because the level is padded to five characters.
            var memoryAppender = new MemoryAppender
            {
                Threshold = Level.All,
                Layout = new PatternLayout("%-5level %message%newline")
            };

            BasicConfigurator.Configure(memoryAppender);
        }

        public static MemoryAppender FindMemoryStatusAppender()
        {
            // Returns the first MemoryAppender in the repository, or null when there is none.
            MemoryAppender memoryAppender = null;
            var appenders = LogManager.GetRepository().GetAppenders();
            foreach (var appender in appenders)
            {
                memoryAppender = appender as MemoryAppender;
                if (memoryAppender != null)
                {
                    // Leaving here keeps the match; continuing would overwrite it with null from
                    // later non-memory appenders.
                    break;
                }
            }

            return memoryAppender;
        }

        public static IStatusLog GetLoggerByName(string name)
        {
            // Each call builds a new StatusLog around the log4net logger of that name.
            return new StatusLog(LogManager.GetLogger(name));
        }

        public static IStatusLog GetLoggerByType(Type type)
        {
            return new StatusLog(LogManager.GetLogger(type));
        }

        public static void Shutdown()
        {
            // File appenders are closed explicitly first, then log4net shuts down the whole
            // repository.
            var appenders = LogManager.GetRepository().GetAppenders();
            foreach (var appender in appenders)
            {
                var fileAppender = appender as FileAppender;
                if (fileAppender != null)
                {
                    fileAppender.Close();
                }
            }

            LogManager.Shutdown();
        }

        public static void SetFileMaximumSize(int sizeInKbytes)
        {
            // Size is in kilobytes; only a changed value rewrites the configuration, e.g. 2048 is
            // written as "2048KB".
            if (s_maximumFileSizeInKBytes != sizeInKbytes)
            {
                s_maximumFileSizeInKBytes = sizeInKbytes;
                _UpdateConfigurationFile();
            }
        }

        #endregion

        #region Private Methods

        /// <summary>
        /// Kept as a log4net level name because it is written verbatim into the root level element.
        /// </summary>
        private static string s_threshold = "DEBUG";
        private static string s_logFileName = Path.Combine(Path.GetTempPath(), DefaultLogFileName);
        /// <summary>
        /// Null until ConfigureAndWatch; while null, _UpdateConfigurationFile writes nothing.
        /// </summary>
        private static string s_logConfigurationFileName = null;
        private static int s_maximumFileSizeInKBytes = 10 * 1024; // 10 MB

        /// <summary>
        /// Stores the new path before generating, because _UpdateConfigurationFile reads the field;
        /// if generation fails the previous path is restored and the exception rethrown, so later
        /// setters keep targeting the old file.
        /// </summary>
        [SuppressMessage("ParisFxCopRules", "TT1030:HandleExceptionRule")]
        private static void _ChangeConfigurationFile(string newConfigurationFilePath)
        {
            var previousConfigurationFilePath = s_logConfigurationFileName;
            s_logConfigurationFileName = newConfigurationFilePath;
            try
            {
                // An existing file is not rewritten, so its settings are loaded as they are and
                // may differ from the static fields.
                if (!File.Exists(newConfigurationFilePath))
                {
                    _UpdateConfigurationFile();
                }
            }
            catch (StatusOutputSubsystemFailureException)
            {
                s_logConfigurationFileName = previousConfigurationFilePath;
                throw;
            }

            // When the file was just generated, _UpdateConfigurationFile has already loaded it
            // once with the same call.
            XmlConfigurator.ConfigureAndWatch(new FileInfo(s_logConfigurationFileName));
        }

        /// <summary>
        /// Regenerates the whole configuration from the static fields and reloads it; I/O,
        /// argument, security and access failures are wrapped in
        /// StatusOutputSubsystemFailureException.
        /// </summary>
        [SuppressMessage("ParisFxCopRules", "TT1030:HandleExceptionRule")]
        private static void _UpdateConfigurationFile()
        {
            if (s_logConfigurationFileName != null)
            {
                try
                {
                    // Creates the missing folder so the FileStream below can open the file.
                    if (!Directory.Exists(Path.GetDirectoryName(s_logConfigurationFileName)))
                    {
                        Directory.CreateDirectory(Path.GetDirectoryName(s_logConfigurationFileName));
                    }

                    // FileMode.Create truncates an existing file, and FileShare.None keeps other
                    // readers out while it is written.
                    using (var stream = new FileStream(s_logConfigurationFileName, FileMode.Create, FileAccess.Write, FileShare.None))
                    {
                        stream.SetLength(0);

                        var settings = new XmlWriterSettings { Indent = true };
                        var xmlWriter = XmlWriter.Create(stream, settings);

                        if (xmlWriter != null)
                        {
                            xmlWriter.WriteStartDocument();

                            xmlWriter.WriteComment(UserStrings.UserWarningInStatusOutputConfigurationFile);

                            // Start of log4net configuration
                            xmlWriter.WriteStartElement("log4net");

                            // RollingFileAppender
                            xmlWriter.WriteStartElement("appender");
                            xmlWriter.WriteAttributeString("name", "RollingFile");
                            xmlWriter.WriteAttributeString("type", "log4net.Appender.RollingFileAppender");

                            //   file
                            xmlWriter.WriteStartElement("file");
                            xmlWriter.WriteAttributeString("value", s_logFileName);
                            xmlWriter.WriteEndElement();

                            //   appendToFile
                            xmlWriter.WriteStartElement("appendToFile");
                            xmlWriter.WriteAttributeString("value", "true");
                            xmlWriter.WriteEndElement();

                            //   maximumFileSize
                            xmlWriter.WriteStartElement("maximumFileSize");
                            // Appends the unit log4net parses, so the default 10240 becomes
                            // "10240KB".
                            xmlWriter.WriteAttributeString("value", s_maximumFileSizeInKBytes + "KB");
                            xmlWriter.WriteEndElement();

                            //   maxSizeRollBackups
                            xmlWriter.WriteStartElement("maxSizeRollBackups");
                            // With size rolling, at most 20 backups plus the current file are
                            // kept, about 21 × 10 MB at the default size.
                            xmlWriter.WriteAttributeString("value", "20");
                            xmlWriter.WriteEndElement();

                            //   RollingStyle
                            xmlWriter.WriteStartElement("RollingStyle");
                            xmlWriter.WriteAttributeString("value", "Size");
                            xmlWriter.WriteEndElement();

                            //   layout
                            xmlWriter.WriteStartElement("layout");
                            xmlWriter.WriteAttributeString("type", "log4net.Layout.PatternLayout");

                            //     conversionPattern
                            xmlWriter.WriteStartElement("conversionPattern");
                            // Lines carry timestamp, thread, level padded to five characters,
                            // logger name and message.
                            xmlWriter.WriteAttributeString("value", "%date [%thread] %-5level %logger - %message%newline");
                            xmlWriter.WriteEndElement();

                            xmlWriter.WriteEndElement();

                            xmlWriter.WriteEndElement();
                            // End of RollingFileAppender

                            // OutputDebugStringAppender
                            if (EnableDebugOutput)
                            {
                                // Declared only when debug output is on; the root reference below
                                // uses the same condition, so declaration and reference stay
                                // paired.
                                xmlWriter.WriteStartElement("appender");
                                xmlWriter.WriteAttributeString("name", "OutputDebugStringAppender");
                                xmlWriter.WriteAttributeString("type", "log4net.Appender.OutputDebugStringAppender");

                                //   layout
                                xmlWriter.WriteStartElement("layout");
                                xmlWriter.WriteAttributeString("type", "log4net.Layout.PatternLayout");
                                //     conversionPattern
                                xmlWriter.WriteStartElement("conversionPattern");
                                // Same as the file pattern plus the NDC context property.
                                xmlWriter.WriteAttributeString("value", "%date [%thread] %-5level %logger [%property{NDC}] - %message%newline");
                                xmlWriter.WriteEndElement();

                                xmlWriter.WriteEndElement();

                                xmlWriter.WriteEndElement();
                            }

                            //   Root
                            xmlWriter.WriteStartElement("root");
                            //     level
                            xmlWriter.WriteStartElement("level");
                            // Root level filters everything below it; "WARN" lets WARN, ERROR and
                            // FATAL through.
                            xmlWriter.WriteAttributeString("value", s_threshold);
                            xmlWriter.WriteEndElement();
                            //     RollingFileAppender
                            xmlWriter.WriteStartElement("appender-ref");
                            xmlWriter.WriteAttributeString("ref", "RollingFile");
                            xmlWriter.WriteEndElement();
                            //     OutputDebugStringAppender
                            if (EnableDebugOutput)
                            {
                                xmlWriter.WriteStartElement("appender-ref");
                                xmlWriter.WriteAttributeString("ref", "OutputDebugStringAppender");
                                xmlWriter.WriteEndElement();
                            }
                            xmlWriter.WriteEndElement();

                            // End of log4net configuration
                            xmlWriter.WriteEndElement();

                            xmlWriter.WriteEndDocument();
                            // Closing the writer flushes its buffered XML into the stream before
                            // the stream itself is flushed and closed.
                            xmlWriter.Close();
                        }

                        stream.Flush();
                        stream.Close();
                    }

                    // Reloading after the using block means log4net reads the closed, complete
                    // file.
                    XmlConfigurator.ConfigureAndWatch(new FileInfo(s_logConfigurationFileName));
                }
                catch (IOException exception)
                {
                    throw new StatusOutputSubsystemFailureException("Failed to update the status output configuration file", exception);
                }
                catch (ArgumentException exception)
                {
                    throw new StatusOutputSubsystemFailureException("Failed to update the status output configuration file", exception);
                }
                catch (System.Security.SecurityException exception)
                {
                    throw new StatusOutputSubsystemFailureException("Failed to update the status output configuration file", exception);
                }
                catch (UnauthorizedAccessException exception)
                {
                    throw new StatusOutputSubsystemFailureException("Failed to update the status output configuration file", exception);
                }
            }
        }

        #endregion
    }
}
