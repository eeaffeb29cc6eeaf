using System;
using System.Reflection;

using GALRARIX.CommonComponents.ErrorHandling;
using System.Diagnostics.CodeAnalysis;


namespace GALRARIX.ImageAcquisitionDevice
{

    /// <summary>
    /// Registers AssemblyErrorCodes defined in api resource files for GALRARIX.ImageAcquisitionDevice.dll
    /// with the Error API.
    /// </summary>
    [SuppressMessage( "Microsoft.Performance", 
                      "CA1812" )]
    internal static class ErrorRegistration
    {

        /// <summary>
        /// Registers AssemblyErrorCodes for GALRARIX.ImageAcquisitionDevice.dll
        /// </summary>
        internal static void RegisterErrors()
        {
            // The lock makes the check and the set of the flag one step, so two first callers
            // cannot both register the assembly's errors.
            lock (s_lock)
            {
                if (s_errorRegistered == true)
                {
                    return;
                }

                // get this executing assembly, so we can pass it to Error API
                Assembly thisAssembly = Assembly.GetExecutingAssembly();

                // first, need to map this assembly to its error file
                AssemblyErrorHelper.RegisterAssemblyErrors( thisAssembly, true );

                // then tell the error api to read in the error definitions
                ErrorManager.RegisterErrorsInFolder( ErrorRegistrations.ErrorFileFolder, "*.errxml" );
                
                // Set only after both registration calls return; if either throws, the flag stays
                // false and the next call tries again.
                s_errorRegistered = true;
            }
        }



        #region private member variables


        /// <summary>
        /// Lock used when accessing static variables
        /// </summary>
        private static readonly Object s_lock = new Object();

        /// <summary>
        /// If true, errors have already been registered
        /// </summary>
        private static bool s_errorRegistered = false;

        #endregion


    }
}
