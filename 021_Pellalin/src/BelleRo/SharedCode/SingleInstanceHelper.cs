/*
 * Reports whether this is the only process holding a given name. InitializeAsFirstInstance creates
 * a named mutex owned by the caller and keeps it in a static field. Shutdown closes that mutex and
 * clears the field.
 */
using System;
using System.Threading;

namespace BelleRo.SharedCode
{
    internal static class SingleInstanceHelper
    {
        private static Mutex s_singleInstanceMutex;

        internal static Boolean InitializeAsFirstInstance(String uniqueName)
        {
            if (uniqueName == null)
            {
                throw new ArgumentNullException("uniqueName");
            }

            Boolean isFirstInstance;
            // isFirstInstance is false when another process already created a mutex with this
            // name, so this extra handle is closed at once.
            s_singleInstanceMutex = new Mutex(true, uniqueName, out isFirstInstance);
            if (!isFirstInstance)
            {
                Shutdown();
            }
            return isFirstInstance;
        }


        /// <summary>
        /// A repeated call finds the field null and returns.
        /// </summary>
        internal static void Shutdown()
        {
            if (s_singleInstanceMutex == null)
            {
                return;
            }

            s_singleInstanceMutex.Close();
            s_singleInstanceMutex = null;
        }

    }
}
