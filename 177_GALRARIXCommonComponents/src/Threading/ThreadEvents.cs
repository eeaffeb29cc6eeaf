/*
 * Process-wide shutdown notice: code subscribes through the static ShutDownThreads event, and
 * ShutDown calls every handler with a null argument. Adding and removing handlers takes no lock
 * and uses a compare-and-swap loop on the delegate field instead.
 */
namespace GALRARIX.CommonComponents.Threading
{
    public class ThreadsShutDownArgs : System.EventArgs
    {
    }

    public delegate void AllThreadsShutDown(ThreadsShutDownArgs args);

    public static class ThreadEvents
    {
        static AllThreadsShutDown _allThreadsShutDown;

        public static void ShutDown()
        {
            // Handlers receive null, not a ThreadsShutDownArgs instance.
            if (_allThreadsShutDown != null)
                _allThreadsShutDown(null);
        }
        public static bool Initialize()
        {
            // Does nothing and always returns true.
            return true;
        }

        public static event AllThreadsShutDown ShutDownThreads
        {
            add
            {
                AllThreadsShutDown currentThreadShutDown;
                AllThreadsShutDown threadShutDown;
                do
                {
                    threadShutDown = _allThreadsShutDown;
                    // CompareExchange stores the combined delegate only if the field still holds
                    // the value just read; if another thread changed it in the meantime, the loop
                    // reads again and retries, so no concurrent subscription is lost.
                    currentThreadShutDown = System.Threading.Interlocked.CompareExchange(
                        ref _allThreadsShutDown,
                        threadShutDown + value, threadShutDown);
                } while (currentThreadShutDown != threadShutDown);
            }
            remove
            {
                AllThreadsShutDown currentThreadShutDown;
                AllThreadsShutDown threadShutDown;
                do
                {
                    threadShutDown = _allThreadsShutDown;
                    // Same retry loop as add; removing a handler that was never added leaves the
                    // delegate unchanged.
                    currentThreadShutDown = System.Threading.Interlocked.CompareExchange(
                        ref _allThreadsShutDown,
                        threadShutDown - value, threadShutDown);
                } while (currentThreadShutDown != threadShutDown);
            }
        }
    }
}
