using GALRARIX.ImagingDeviceInterface;
using SoftMaxPro.ParadigmPlugIn;

namespace SoftMaxPro.LMBPlugIn.PellalinSystems
{
    /// <summary>
    /// Helper class for accessing the Imaging state.
    /// </summary>
    static class ImagingStateHelper
    {
        /// <summary>
        /// Converts an ImagingState to a ReadStatus.
        /// </summary>
        /// <param name="state"></param>
        /// <param name="defaultState"></param>
        /// <returns>
        /// A ReadStatus
        /// </returns>
        public static ReadStatus ToReadStatus(this ImagingState state, ReadStatus defaultState)
        {
            // NotReady, Ready and unknown states keep the caller's default. Only terminal or
            // stopping states override it.
            switch (state)
            {
                case ImagingState.Offline:
                    return defaultState;
                case ImagingState.Idle:
                    return defaultState;
                case ImagingState.Stopping:
                    return ReadStatus.StopInProgress;
                // An aborted run counts as finished normally, not as an error.
                case ImagingState.Aborted:
                    return ReadStatus.ReadFinishedNormally;
                case ImagingState.Error:
                    return ReadStatus.ReadFinishedAbnormally;
                case ImagingState.BadArgument:
                    return ReadStatus.ReadFinishedAbnormally;
                case ImagingState.UnexpectedError:
                    return ReadStatus.ReadFinishedAbnormally;
                // Initializing is reported as StopInProgress.
                case ImagingState.Initializing:
                    return ReadStatus.StopInProgress;
                default:
                    return defaultState;
            }
        }
    }
}
