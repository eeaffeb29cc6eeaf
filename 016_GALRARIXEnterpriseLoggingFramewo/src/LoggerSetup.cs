/*
 * Reads the logging section of the application configuration file and creates and shares the
 * folder of each flat-file or rolling flat-file listener it names. The logger calls IsLogAppConfig
 * to choose between this path and its own hand-built writer. It calls
 * CreateLogFoldersFromAppConfig before any entry is written, so the listeners find their folders.
 */
using System.IO;

using GALRARIX.CommonComponents;

using Microsoft.Practices.EnterpriseLibrary.Common.Configuration;
using Microsoft.Practices.EnterpriseLibrary.Logging.Configuration;

namespace GALRARIX.EnterpriseLoggingFramework
{
    public static class LoggerSetup
    {
        /// <summary>
        /// Returns null when the configuration file has no logging section.
        /// </summary>
        internal static LoggingSettings GetAppLoggingSettings()
        {
            var configurationSource = new SystemConfigurationSource();
            LoggingSettings loggingSetting =
                LoggingSettings.GetLoggingSettings(configurationSource);

            return loggingSetting;
        }

        public static bool IsLogAppConfig()
        {
            bool logFileExitFromAppConfig = (GetAppLoggingSettings() != null);
            return logFileExitFromAppConfig;           
        }

        public static void CreateLogFoldersFromAppConfig()
        {
            LoggingSettings loggingSetting = GetAppLoggingSettings();
            if (loggingSetting == null)
            {
                return;
            }

            foreach (TraceListenerData traceListenerData in loggingSetting.TraceListeners)
            {
                // True only when the listener data's runtime type is
                // RollingFlatFileTraceListenerData or one of its base types; a class derived from
                // it does not match.
                var treatedAsRollingFlatFileTrace = traceListenerData.GetType().IsAssignableFrom(
                                                            typeof(RollingFlatFileTraceListenerData));

                if (treatedAsRollingFlatFileTrace)
                {
                    var rollingTraceListenerData =
                        (RollingFlatFileTraceListenerData)traceListenerData;

                    string loggingFile = rollingTraceListenerData.FileName;
                    // Resolves environment variables in the configured name, such as the ones set
                    // by LoggerAppEnvironment, before taking its directory.
                    string loggingFilePath =
                        LoggerAppEnvironment.AddEnvironmentVariables(loggingFile);
                    string logDirectoryName = Path.GetDirectoryName(loggingFilePath);

                    FileFolderUtility.CreateAndShareFolder(logDirectoryName);
                    // Skips the flat-file check, so each listener's folder is handled once.
                    continue;
                }
                
                bool traceAsFlatFileTraceListener = traceListenerData.GetType().IsAssignableFrom(
                                                            typeof(FlatFileTraceListenerData));
                if (traceAsFlatFileTraceListener)
                {
                    var flatFileTraceListenerData =
                        (FlatFileTraceListenerData)traceListenerData;

                    string loggingFile = flatFileTraceListenerData.FileName;
                    string loggingFilePath =
                        LoggerAppEnvironment.AddEnvironmentVariables(loggingFile);
                    string logDirectoryName = Path.GetDirectoryName(loggingFilePath);

                    FileFolderUtility.CreateAndShareFolder(logDirectoryName);
                }
            }
        }
    }
}
