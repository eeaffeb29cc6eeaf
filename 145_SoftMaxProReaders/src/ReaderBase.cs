using SoftMaxPro.Logger;

namespace SoftMaxPro.Readers
{
    /// <summary>
    /// Trace categories of the serial reader models: PLUGIN for the commands sent to the device,
    /// MODEL for the model's read sequencing.
    /// </summary>
    public static class ReaderBase
    {
        public const TraceEventId PLUGIN = TraceEventId.ReaderPlugin;

        public const TraceEventId MODEL = TraceEventId.Readers;
    }
}
