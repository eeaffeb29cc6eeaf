using System;
using System.IO;
using SoftMaxPro.PlateLibrary;

namespace Program.Tests
{
    /// <summary>
    /// For tests whose settings load the plate library: a plate library file that does not exist,
    /// named after the test class, gives the built-in plates. The file name is process-wide, so
    /// these tests belong to the "PlateLibraryTests" collection.
    /// </summary>
    public abstract class BuiltInPlatesTestBase : IDisposable
    {
        protected BuiltInPlatesTestBase()
        {
            PlateLibrarySerializer.CustomFileName = Path.Combine(Path.GetTempPath(), GetType().Name + "-" + Guid.NewGuid() + ".plt");
        }

        public virtual void Dispose()
        {
            PlateLibrarySerializer.CustomFileName = null;
        }
    }
}
