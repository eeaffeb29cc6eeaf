/*
 * Holds three settable callbacks that a receiver invokes for data strings, heartbeats and
 * control-retake notices.
 */
namespace Apex.Remoting
{
    using System;
    using System.Drawing.Imaging;

    public class InstrumentEventReceiver : IInstrumentEventReceiver
    {
        public Action<string> DataEventHandler { get; set; }

        public Action HeartbeatEventHandler { get; set; }

        public Action RetakeControlEventHandler { get; set; }
    }
}
