using System.Diagnostics;

namespace GALRARIX.Utilities
{
    public static class ProcessUtilities
    {
        /// <summary>
        /// Checks to see if mulitple instances of a given process name are running on the local machine
        /// </summary>
        /// <param name="processName">Name of the process</param>
        /// <returns>true if multiple inctances are running; false otherwise</returns>
        public static bool DoMultipleInstancesAreRunning(string processName)
        {
            // The name is given without the .exe extension. The calling process counts if its name
            // matches, so true means at least two are running.
            var processes = Process.GetProcessesByName(processName);
            
            if (processes.Length > 1)
            {
                return true;
            }
            
            return false;
        }
    }
}
