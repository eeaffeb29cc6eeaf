using SoftMaxPro.Logger;

namespace GALRARIX.MultiModeDeviceWrapper.DataHandling
{
    /// <summary>
    /// Trace event ids of the read data handling.
    /// </summary>
    internal static class ReadTraceLoggingEvents
    {
        public const TraceEventId EmaxPlusProcess = TraceEventId.DataReceived;
    }
}
