/*
 * Ensures the process environment has AppData and ProgramData variables, pointing both at the
 * common application data folder when they are missing, and resolves variables in log file names.
 */
using System;

using Microsoft.Practices.EnterpriseLibrary.Logging.TraceListeners;

namespace GALRARIX.EnterpriseLoggingFramework
{
    public static class LoggerAppEnvironment
    {
        public static void EnableAppDataEnvironment()
        {
            EnableDataEnvironment("AppData");
        }

        public static void EnableProgramDataEnvironment()
        {
            EnableDataEnvironment("ProgramData");
        }

        private static void EnableDataEnvironment(string environment)
        {
            // Looks the name up wrapped in percent signs; when that entry holds a non-empty
            // string, nothing is changed.
            var environmentVariables = System.Environment.GetEnvironmentVariables();
            object environmentValue = environmentVariables["%" + environment + "%"];
            var applicationLogFolder = environmentValue as string;

            if (!string.IsNullOrEmpty(applicationLogFolder))
            {
                return;
            }

            string dataFolder = System.Environment.GetFolderPath(
                Environment.SpecialFolder.CommonApplicationData);
            // Sets the variable for this process only, so AppData, for example, becomes the common
            // application data path.
            System.Environment.SetEnvironmentVariable(environment, dataFolder);
        }

        public static string AddEnvironmentVariables(string fileName)
        {
            return EnvironmentHelper.ReplaceEnvironmentVariables(fileName);
        }
    }
}
