/*
 * Registers this assembly's error definitions and the .errxml error files in the error folder,
 * under a lock so that the registration runs only once however many callers arrive.
 */
using System.Reflection;
using GALRARIX.CommonComponents.ErrorHandling;

namespace Pellalin.Analysis.Logic
{
    internal static class ErrorRegistration
    {
        #region Fields

        private static readonly object _lock = new object();
        private static bool _errorRegistered;

        #endregion

        #region Methods

        internal static void RegisterErrors()
        {
            lock (_lock)
            {
                if(_errorRegistered)
                    return;

                var localAssembly = Assembly.GetExecutingAssembly();

                AssemblyErrorHelper.RegisterAssemblyErrors(localAssembly, true);
                ErrorManager.RegisterErrorsInFolder(ErrorRegistrations.ErrorFileFolder, "*.errxml");

                // The flag is set only after both registrations return, so if either throws, the
                // flag stays false and a later call retries.
                _errorRegistered = true;
            }
        }

        #endregion
    }
}
