/*
 * Listens on a named pipe for a single client, reads text from it until the client closes its end,
 * and returns every received line joined together.
 */
using System;
using System.IO;
using System.IO.Pipes;
using System.Security.AccessControl;
using System.Security.Principal;
using System.Text;

namespace GALRARIX.Utilities
{
    public class NamedPipeServer
    {
        private readonly string mPipeName;
        
        public NamedPipeServer(string pipeName)
        {
            mPipeName = pipeName;
        }

        public string WaitForConnectionAndReceiveData()
        {
            var dataBuilder = new StringBuilder();

            var pipeSecurity = new PipeSecurity();
            // The rule lets the World SID, meaning any account, both read and write the pipe.
            pipeSecurity.AddAccessRule(new PipeAccessRule(new SecurityIdentifier(WellKnownSidType.WorldSid, null), PipeAccessRights.ReadWrite, AccessControlType.Allow));

            // Only one server instance may exist for this name; both buffer sizes are 1 byte and
            // the stream is opened in blocking mode.
            using (var pipeServer = new NamedPipeServerStream(mPipeName, PipeDirection.InOut, 1, PipeTransmissionMode.Byte, PipeOptions.None, 1, 1, pipeSecurity))
            {
                // Blocks with no timeout until a client connects.
                pipeServer.WaitForConnection();
                
                using (StreamReader sr = new StreamReader(pipeServer))
                {
                    string temp;
                    // ReadLine returns null once the client ends the stream, and it drops line
                    // breaks, so "ab\ncd" comes back as "abcd".
                    while ((temp = sr.ReadLine()) != null)
                    {
                        dataBuilder.Append(temp);
                    }
                }
            }

            return dataBuilder.ToString();
        }
    }
}
