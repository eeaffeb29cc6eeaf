using System.Threading;

namespace BelleRo.NX.Logic
{
    /// <summary>
    /// Hands out the tokens that match acquisition events back to the run that started them:
    /// 1, 2, 3, ... in the order of the calls, from any thread.
    /// </summary>
    public static class OperationTokenService
    {
        private static int s_lastToken;

        public static int GetNextToken()
        {
            return Interlocked.Increment(ref s_lastToken);
        }
    }
}
