/*
 * Holds a process-wide, replaceable storage checker factory and falls back to a default instance
 * when none is set.
 */
namespace SoftMaxPro.ViewController
{
    internal static class StorageCheckerFactoryAccessor  
    {
        private static IStorageCheckerFactory _current;
        private static readonly IStorageCheckerFactory _default = new StorageCheckerFactory();

        internal static IStorageCheckerFactory StorageCheckerFactory
        {
            // Assigning null restores the default.
            get { return _current ?? _default; }
            set { _current = value; }
        }
    }
}
