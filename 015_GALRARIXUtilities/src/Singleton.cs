/*
 * Creates one shared T on the first Instance read, checking once outside and once inside a lock.
 */
namespace GALRARIX.Utilities
{
    public sealed class Singleton<T> where T : class, new()
    {
        /// <summary>
        /// Volatile makes other threads read the reference only once it has been published.
        /// </summary>
        private static volatile T mInstance;

        private static object mSyncRoot = new object();
        
        /// <summary>
        /// private constructor prevents instantation of the singleton
        /// </summary>
        private Singleton()
        {
        }

        public static T Instance
        {
            get
            {
                if (mInstance == null)
                {
                    lock (mSyncRoot)
                    {
                        // The second check keeps two threads that both saw null from each creating
                        // a T.
                        if (mInstance == null)
                            mInstance = new T();
                    }
                }

                return mInstance;
            }
        }
    }
}
