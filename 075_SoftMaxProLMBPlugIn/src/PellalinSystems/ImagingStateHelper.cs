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
                    return ReadStatus.Stopping;
                // An aborted run counts as finished normally, not as an error.
                case ImagingState.Aborted:
                    return ReadStatus.Completed;
                case ImagingState.Error:
                    return ReadStatus.Failed;
                case ImagingState.BadArgument:
                    return ReadStatus.Failed;
                case ImagingState.UnexpectedError:
                    return ReadStatus.Failed;
                // Initializing is neither terminal nor stopping, so it keeps the caller's default.
                case ImagingState.Initializing:
                    return defaultState;
                default:
                    return defaultState;
            }
        }
    }
}
