/*
 * Contract for an NFC terminal manager. It can be started and stopped, reports whether polling
 * runs, and raises a general TagRead event plus one event for each tag kind.
 */
using System;

namespace GALRARIX.Nfc.Operation.NfcTerminal
{
    public interface INfcTerminalMngr
    {
        void Start();
        void Stop();
        bool IsNfcPollingRunning { get; }
        event EventHandler<TagReadEventArgs> TagRead;
        event EventHandler<FilterTagReadEventArgs> FilterTagRead;
        event EventHandler<SlideTagReadEventArgs> SlideTagRead;
        event EventHandler<LinkTagReadEventArgs> LinkTagRead;
        event EventHandler<PhoneTagReadEventArgs> PhoneTagRead;
        event EventHandler<ProtocolTagReadEventArgs> ProtocolTagRead;
        event EventHandler<CardTagReadEventArgs> CardTagRead;
        event EventHandler<UnknownTagReadEventArgs> UnknownTagRead;
    }
}
