/*
 * Event data for a started instrument request. The constructor sets only the request, so Param
 * stays null until assigned.
 */
using System;
using Gimli.Instrument;
using GALRARIX.Nfc.Basic.StrTagConverting;

namespace Apex.Device.RequestManaging
{
    public class InstrumentRequestProcessingStartedArgs:EventArgs
    {
        public InstrumentRequestEnum InstrumentRequest;
        public string Param;

        public InstrumentRequestProcessingStartedArgs(InstrumentRequestEnum instrumentRequest)
        {
            InstrumentRequest = instrumentRequest;
        }
    }
}
