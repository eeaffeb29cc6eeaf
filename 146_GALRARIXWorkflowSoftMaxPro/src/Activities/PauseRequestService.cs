using System.Threading;

namespace GALRARIX.Workflow.SoftMaxPro.Activities
{
    /// <summary>
    /// Gives activities a pause signal backed by a cancellation token that the document view
    /// replaces on every sync.
    /// </summary>
    public sealed class PauseRequestService 
    {
        internal void SetToken(CancellationToken token)
        {
            Token = token;
        }

        /// <summary>
        /// Allow activities to check if it is time to stop.
        /// </summary>
        /// <remarks>
        /// You can use this to cancel Tasks
        /// </remarks>
        public bool PauseRequested
        {
            get
            {
                // A default token, one never set, is never cancelled, so this stays false until
                // SetToken is called.
                return Token.IsCancellationRequested;
            }
        }

        /// <summary>
        /// Allow activities to wait until it is safe to pause.
        /// </summary>
        public WaitHandle PauseHandle { get
        {
            // For a default token, one never set, the handle never gets signalled.
            return Token.WaitHandle;
            } }

        public CancellationToken Token { get; private set; }
    }
}
