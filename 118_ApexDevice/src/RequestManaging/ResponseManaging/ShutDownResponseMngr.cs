/*
 * Response manager for shutdown. It keeps the NFC accessor and command connector given at
 * construction and stores the request and parameters it is handed. HandleResponse reports every
 * response as handled, whatever request or parameters were set.
 */
using Apex.Device.Communication;
using Apex.Device.ResponseManaging;
using Gimli.Instrument;
using GALRARIX.Nfc.Basic;

namespace Apex.Device.RequestManaging.ResponseManaging
{
    public class ShutDownResponseMngr : IResponseMngr
    {
        private ICmdConnector connector;
        InstrumentRequestEnum Request;
        string[] Parameters;

        internal const string ShutdownCmd = "POWEROFF";

        private readonly INfcAccessor mNfcAccessor;

        public ShutDownResponseMngr(INfcAccessor gimliNfcAccessor, ICmdConnector mConnector)
        {
            mNfcAccessor = gimliNfcAccessor;
            connector = mConnector;
        }

        public void SetRequest(InstrumentRequestEnum request)
        {
            Request = request;
        }

        public void SetParameters(string[] parameters)
        {
            Parameters = parameters;
        }

        public bool HandleResponse()
        {
            return true;
        }
    }
}
