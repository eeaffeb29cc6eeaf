/*
 * Registers this assembly's error definitions and the "*.errxml" files in the error folder once
 * per process. The lock makes concurrent callers wait, and the flag makes later calls return at
 * once. If registration throws, the flag stays false and the next call tries again.
 */
using System.Reflection;
using GALRARIX.CommonComponents.ErrorHandling;

namespace Pellalin.CameraDevice.ErrorHandling
{
    internal static class ErrorRegistration
    {
        private static bool s_errorRegistered;
        private static readonly object s_lock = new object();

        internal static void RegisterErrors()
        {
            lock (s_lock)
            {
                if (s_errorRegistered)
                {
                    return;
                }

                var assembly = Assembly.GetExecutingAssembly();
                AssemblyErrorHelper.RegisterAssemblyErrors(assembly, true);
                ErrorManager.RegisterErrorsInFolder(
                    ErrorRegistrations.ErrorFileFolder,
                    "*.errxml");

                s_errorRegistered = true;
            }
        }
    }
}
