/*
 * Carries the exception behind a failed read to ReadFailed subscribers.
 */
using System;

namespace GALRARIX.MultiModeDeviceWrapper
{
    public sealed class RunErrorEventArgs : EventArgs
    {
        public RunErrorEventArgs(Exception error)
        {
            Error = error;
        }

        public Exception Error { get; private set; }
    }
}
