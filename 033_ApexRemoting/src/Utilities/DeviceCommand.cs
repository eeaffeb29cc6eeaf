/*
 * Holds a device command's text, its expected response count and timeout, and a mutable list of
 * responses. A static Rejected instance with the single response "- REJECTED" stands in for a
 * command that found no match.
 */
using System.Collections.Generic;

namespace Apex.Remoting.Utilities
{
   public  class DeviceCommand
    {
        private string cmd;
        private List<string> responses = new List<string>();
        private int nrOfResp;
        private int timeOut;
        private static DeviceCommand rejected;

        static DeviceCommand()
        {
            // One Rejected instance is shared by all callers, so anything added to its Responses
            // list shows up for every later caller.
            rejected = new DeviceCommand("");
            rejected.Responses.Add("- REJECTED");
        }

        /// <summary>
        /// Leaves NrOfResponses and TimeOut at 0.
        /// </summary>
        public DeviceCommand(string cmd)
        {
            this.cmd = cmd;
        }

        public DeviceCommand(string cmd, int nrOfResp, int timeOut)
        {
            this.cmd = cmd;
            this.nrOfResp = nrOfResp;
            this.timeOut = timeOut;
        }

        public string CommandText
        {
            get { return this.cmd; }
        }

        public int NrOfResponses
        {
            get { return this.nrOfResp; }
        }

        public int TimeOut
        {
            get { return this.timeOut; }
        }

        public List<string> Responses
        {
            get { return responses; }
        }

        public static DeviceCommand Rejected
        {
            get { return rejected; }
        }
    }
}
