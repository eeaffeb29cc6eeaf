/*
 * Response manager for hood state changes. It records the request, ignores parameters and reports
 * every response as handled.
 */
using Apex.Device.ResponseManaging;
using Gimli.Instrument;

namespace Apex.Device.RequestManaging.ResponseManaging
{
    public class HoodStateChangedResponseMngr : IResponseMngr
    {
        InstrumentRequestEnum Request;

        public void SetRequest(InstrumentRequestEnum request)
        {
            Request = request;
        }

        public void SetParameters(string[] parameters)
        {
            //no params expected here
        }

        public bool HandleResponse()
        {
            return true;
        }
    }
}
