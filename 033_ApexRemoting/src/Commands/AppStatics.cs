using System;

namespace Apex.Remoting.Commands
{
    ///<summary>
    /// Various static global params and values available in this application.
    /// </summary>
    internal static class AppStatics
    {
        /// <summary>
        /// LockID is set once per process, and the lock time-out is 30 s, that is 30000 ms.
        /// </summary>
        static AppStatics()
        {
            var lockId = $"Lock_{Guid.NewGuid()}";
            LockID = lockId;
            TimeoutMS = (long)TimeSpan.FromSeconds(30).TotalMilliseconds;
        }

        /// <summary>
        /// GUID Formatted ID - ie to correlate a busy lock with an operation
        /// </summary>
        public static string LockID { get; private set; }

        /// <summary>
        /// The maximum time (ms) the application will wait to obtain an appropriate lock on the synchronization object
        /// </summary>
        public static long TimeoutMS { get; private set; }

        private static int operationID;

        /// <summary>
        /// Each read returns a new ID and increments it. The value wraps to 0 before int.MaxValue -
        /// 1, so it never overflows. This is not thread-safe.
        /// </summary>
        public static int OperationID
        {
            get
            {
                if (operationID == int.MaxValue - 1)  // -1 to handle == instead of <
                {
                    operationID = 0;
                }

                return operationID++;
            }
        }
    }
}
