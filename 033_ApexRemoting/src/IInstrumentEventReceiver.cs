using System;

namespace Apex.Remoting
{
    /// <summary>
    /// dialog interface for event handling middleman
    /// </summary>
    public interface IInstrumentEventReceiver
    {
        /// <summary>
        /// data event handler
        /// </summary>
        Action<string> DataEventHandler { get; set; }
        /// <summary>
        /// heartbeat event handler
        /// </summary>
        Action HeartbeatEventHandler { get; set; }
        /// <summary>
        /// retake control event handler
        /// </summary>
        Action RetakeControlEventHandler { get; set; }

    }
}
