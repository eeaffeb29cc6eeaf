/*
 * Holds instrument requests as plain data: each request pairs a command string and a request enum
 * value with an array of response strings, and a collection class keeps such requests in a list.
 */
using System.Collections.Generic;
using Apex.Device.RequestManaging;

namespace Apex.Device.InstrumentRequests
{
    public class InstrumentRequest
    {
        public string Command;
        public InstrumentRequestEnum RequestEnum;
        public string[] Responses;

        public InstrumentRequest(string command, InstrumentRequestEnum requestEnum, string[] responses)
        {
            Command = command;
            RequestEnum = requestEnum;
            Responses = responses;
        }
    }

    public class InstrumentRequests
    {
        public List<InstrumentRequest> Requests = new List<InstrumentRequest>();
    }
}
