/*
 * Response that returns the current InstrumentState to the requester.
 */
using System;
using Gimli.JsonObjects;

namespace Gimli.Shared.Actors.Messages.Instrument
{
    [Serializable]
    public class GetInstrumentStatusResponseMessage : GimliResponse
    {
        public InstrumentState InstrumentState { get; set; }
    }
}
