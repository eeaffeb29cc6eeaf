/*
 * Handlers that match IInstrumentConnector's FilterPos and SlidePos events, next to the reader's
 * own events with their own argument types.
 */
using Gimli.Instrument;
using System;

namespace Gimli.Operation.Reading
{
    public interface IGimliReader
    {
        event EventHandler<GimliFilterTagReadEventArgs> FilterPos;
        event EventHandler<GimliSlideTagReadEventArgs> SlidePos;

        void FilterPosEventHandler(object source, FilterTagEventArgs ev);
        void SlidePosEventHandler(object source, SlideTagEventArgs ev);
    }
}
