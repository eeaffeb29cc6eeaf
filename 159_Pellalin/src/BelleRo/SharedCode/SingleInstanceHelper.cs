namespace BelleRo.SharedCode
{
    using System;
    using System.Threading;

    /// <summary>
    /// A helper class that allows an application to Enable only a single active instance at a time.
    /// </summary>
    internal static class SingleInstanceHelper
    {
        #region Methods

        /// <summary>
        /// Determines if this instance is the first running instance.
        /// </summary>
        /// <param name="uniqueName">
        /// A unique string used to identify a specific instance. If an instance with the this unique name exists, then
        /// this instance will not be the first instance running.
        /// </param>
        /// <returns>True, if only instance.</returns>
        internal static bool InitializeAsFirstInstance(string uniqueName)
        {
            // A null name is rejected here because it would create an unnamed mutex that never
            // detects another instance.
            if (uniqueName == null)
            {
                throw new ArgumentNullException("uniqueName");
            }

            // Allow for multiple runs but only try and get the mutex once.
            bool firstInstance;

            // Make an application wide mutex instance. Make release mutex ownership imminent, this will handle silent failures for multiple instance.
            s_singleInstanceMutex = new Mutex(true, uniqueName, out firstInstance);

            // This is not first instance, so release the mutex quickly and gracefully
            if (!firstInstance)
            {
                // A later instance closes its handle at once, so only the first instance keeps the
                // named mutex alive.
                Shutdown();
            }

            // The first instance must call Shutdown at exit to release the mutex so a new instance
            // can become first.
            return firstInstance;
        }

        internal static void Shutdown()
        {
            if (s_singleInstanceMutex == null)
            {
                return;
            }

            // Closing the handle releases this process's reference to the named mutex.
            s_singleInstanceMutex.Close();
            s_singleInstanceMutex = null;
        }

        #endregion Methods

        #region Fields

        /// <summary>
        /// Class member declared as static to fake out compiler this object is never used
        /// as if it is not static, quality metrics will report never used field.
        /// </summary>
        private static Mutex s_singleInstanceMutex;

        #endregion Fields
    }
}
