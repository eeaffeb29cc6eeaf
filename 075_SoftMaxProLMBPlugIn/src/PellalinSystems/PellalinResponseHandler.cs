/*
 * Checks firmware command responses in one shared place. A success passes straight through. A
 * failure is logged as a warning and, unless the caller asks for logging only, recorded as the
 * last error on ErrorHandling when one has been assigned. One lazily created instance is shared
 * through Instance.
 */
using GALRARIX.CommonComponents.ErrorHandling;
using GALRARIX.CommonComponents.Logging;
using GALRARIX.Hw.Communication.Fw.Interfaces;

namespace SoftMaxPro.LMBPlugIn.PellalinSystems
{
    /// <summary>
    /// Handle "generic" responses from the Pellalin Command Line API
    /// </summary>
    /// <remarks>Singleton</remarks>
    internal class PellalinResponseHandler : IPellalinResponseHandler
    {
        private static readonly ISoftwareLog Logger = LoggerFactory.Logger;
        private static volatile PellalinResponseHandler _instance;
        private static readonly object SyncRoot = new object();

        public static PellalinResponseHandler Instance
        {
            get
            {
                // Double-checked locking: the volatile field lets the unlocked first check see a
                // fully built instance, and the second check inside the lock stops two threads
                // from each creating one.
                if (_instance == null)
                {
                    lock (SyncRoot)
                    {
                        if (_instance == null)
                        {
                            _instance = new PellalinResponseHandler();
                        }
                    }
                }

                return _instance;
            }
        }

        private PellalinResponseHandler()
        {
        }

        /// <summary>
        /// Assigned from outside; while it is null, failures are only logged.
        /// </summary>
        public IErrorHandling ErrorHandling { get; set; }

        /// <summary>
        /// Returns true only for a non-error response; logOnly changes what is recorded, not the
        /// false result.
        /// </summary>
        public bool HandlePellalinCommandResponse(IFwResponse response, bool logOnly = false)
        {
            if (!response.IsError)
                return true;

            Logger.Warning(response.Command.CommandName + " failed: " +
                           response.ErrorMessage);

            if (!logOnly && ErrorHandling != null)
            {
                ErrorHandling.SetLastError(new ComponentError(
                                               AcquisitionErrors.MiniMaxCommandFailed,
                                               new object[]
                                                   {
                                                       response.Command.CommandName +
                                                       " failed: " +
                                                       response.ErrorMessage
                                                   },
                                               null));
            }

            return false;
        }
    }
}
