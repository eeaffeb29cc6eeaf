/*
 * Hands the actor the receiver for instrument events, plus a listener id.
 */
namespace Apex.Remoting.Messages
{
    internal class ReceiverMessage
    {
        internal string EventlistenerId { get; set; }
        internal IInstrumentEventReceiver Receiver { get; set; }
    }
}
