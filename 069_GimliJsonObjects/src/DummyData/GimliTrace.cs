using System.Collections.Generic;
using System.Diagnostics;

namespace Gimli.JsonObjects.DummyData
{
    /// <summary>
    /// Named stopwatches for timing steps; each method returns the milliseconds measured.
    /// </summary>
    public static class GimliTrace
    {
        private static readonly Dictionary<string, Stopwatch> mTable = new Dictionary<string, Stopwatch>();

        public static void Start(string name)
        {
            lock (mTable)
                mTable[name] = Stopwatch.StartNew();
        }

        /// <summary>
        /// Returns the time since Start and forgets the name; 0 for a name never started.
        /// </summary>
        public static int Stop(string name, string reason = "")
        {
            lock (mTable)
            {
                int ms = ElapsedTime(name, reason);
                mTable.Remove(name);
                return ms;
            }
        }

        public static int ElapsedTime(string name, string reason = "")
        {
            lock (mTable)
                return mTable.TryGetValue(name, out var watch) ? (int)watch.ElapsedMilliseconds : 0;
        }

        /// <summary>
        /// Returns the time since Start and starts the next measurement under the same name.
        /// </summary>
        public static int ElapsedRestart(string name, string reason = "")
        {
            lock (mTable)
            {
                int ms = ElapsedTime(name, reason);
                Start(name);
                return ms;
            }
        }
    }
}
