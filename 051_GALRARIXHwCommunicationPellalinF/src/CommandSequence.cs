/*
 * Hands out sequence numbers from one counter shared by all callers under a lock: the first call
 * returns 1, counting to 65535, then wrapping to 0.
 */
using System;

namespace GALRARIX.Hw.Communication.PellalinFwProtocol
{
    public static class CommandSequence
    {
        private static readonly Object CommandSequenceLock = new Object();

        private static UInt16 _commandSequence;

        public static int GetNext()
        {
            lock (CommandSequenceLock)
            {

            if (_commandSequence == UInt16.MaxValue)
            {
                _commandSequence = 0;
            }
            else
            {
                _commandSequence++;
            }
            // Read inside the lock, so concurrent callers get distinct values until the counter
            // wraps.
            return _commandSequence;
            }
        }
    }
}
