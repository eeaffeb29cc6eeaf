/*
 * Contract for the instrument connection. It offers connection state, shutdown, acknowledge and
 * release, and sends commands with a response value and a timeout; its On methods raise the
 * filter, slide and position events.
 */
using System;

namespace Gimli.Instrument
{
    public interface IInstrumentConnector
    {
        bool Connected { get; }

        void Shutdown();
        void Acknowledge();
        void ReleaseDevice();

        event EventHandler<FilterTagEventArgs> FilterPos;
        event EventHandler<SlideTagEventArgs> SlidePos;
        event EventHandler<PosEventArgs> Pos;

        void OnFilterPos(InstrumentRequestSlide slide, int filter);

        void OnSlidePos(InstrumentRequestSlide slide);

        void OnPos(int pos);

        void SendToInstrument(string command, int resp, int timeout);

    }

    public enum InstrumentRequestSlide { A=0 , B=1 };
}
