using GALRARIX.CommonComponents.ErrorHandling;
using System.Reflection;
using SoftMaxPro.LMBPlugIn.Properties;

namespace SoftMaxPro.LMBPlugIn
{
    /// <summary>
    /// Registers this assembly's error definitions once per process.
    /// </summary>
    internal static class LMBErrorRegistration
    {
        private static bool s_errorRegistered = false;
        private static readonly object s_lock = new object();

        internal static void RegisterErrors()
        {
            // To avoid double registration synchronize access (also Registering Errors of this dll has a duplicate check, but we want speedy returns) 
            lock (s_lock)
            {
                if (s_errorRegistered)
                {
                    return;
                }

                AssemblyErrorHelper.RegisterAssemblyErrors(Assembly.GetExecutingAssembly(), true);
                string path = ErrorRegistrations.ErrorFileFolder;
                ErrorManager.RegisterErrorsInFolder(path, "*.errxml");
                // The flag is set only after both registrations succeed, so a failure lets a later
                // call retry.
                s_errorRegistered = true;
            }
        }
    }
}
