using System;
using System.ComponentModel.Composition.Hosting;
using BelleRo.Globals;

namespace BelleRo.Measurement
{
    /// <summary>
    /// This class exposes the database module's functionality during construction.
    /// </summary>
    public static class DatabaseModule
    {
        /// <summary>
        /// Initialize the database module.
        /// </summary>
        /// <param name="container"></param>
        public static void Initialize(ExportProvider container)
        {
            // Fails early on a null container instead of leaving Facade unset for later callers.
            if (container == null)
            {
                throw new ArgumentNullException("container");
            }

            // GetExportedValue throws unless exactly one IDatabaseFacade export is available, so
            // Facade is never set to null here.
            Facade = container.GetExportedValue<IDatabaseFacade>();
        }

        /// <summary>
        /// Shut the database module down.
        /// </summary>
        public static void Shutdown()
        {
            // After shutdown Facade reads as null until Initialize runs again.
            Facade = null;
        }

        /// <summary>
        /// Database stuff.
        /// </summary>
        public static IDatabaseFacade Facade { get; private set; }
    }
}
