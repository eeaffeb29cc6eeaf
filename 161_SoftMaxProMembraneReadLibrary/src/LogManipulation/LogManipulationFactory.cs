/*
 * Serves log strategies from one shared instance. Key NoLog returns values unchanged, and key
 * UseLog applies a base-10 logarithm. Both strategy objects are stateless and created once, so
 * every caller for a key shares the same object.
 */
using System.Collections.Generic;

namespace SoftMaxPro.MembraneReadLibrary.LogManipulation
{
    internal class LogManipulationFactory
    {
        public static readonly int NoLog = 1;
        public static readonly int UseLog = 2;

        private static readonly LogManipulationFactory INSTANCE = new LogManipulationFactory();

        public static LogManipulationFactory Instance
        {
            get
            {
                return INSTANCE;
            }
        }

        private readonly IDictionary<int, ILogManipulationStrategy> mLogStrategy = new Dictionary<int, ILogManipulationStrategy>()
                                                                            {
                                                                                {NoLog, new LogManipulationNoLog()},
                                                                                {UseLog, new LogManipulationUseLog()}
                                                                             };

        private LogManipulationFactory()
        {
        }

        /// <summary>
        /// Unlike the background and NaN factories, nothing is configured on the strategy before it
        /// is returned.
        /// </summary>
        public ILogManipulationStrategy CreateLogManipulation(int logManipulation)
        {
            if (mLogStrategy.ContainsKey(logManipulation))
            {
                return this.mLogStrategy[logManipulation];
            }

            // Any key other than 1 or 2 throws with an empty message.
            throw new LogManipulationNoFoundException(string.Empty);
        }
    }
}
