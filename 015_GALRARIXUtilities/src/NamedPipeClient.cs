using System.IO;
using System.IO.Pipes;

namespace GALRARIX.Utilities
{
    /// <summary>
    /// Sends a message to the NamedPipeServer waiting on the pipe of the same name.
    /// </summary>
    public class NamedPipeClient
    {
        private readonly string mPipeName;

        public NamedPipeClient(string pipeName)
        {
            mPipeName = pipeName;
        }

        public void SendMessage(string message)
        {
            using (var pipeClient = new NamedPipeClientStream(".", mPipeName, PipeDirection.InOut))
            {
                pipeClient.Connect();
                using (var sw = new StreamWriter(pipeClient))
                {
                    sw.WriteLine(message);
                }
            }
        }
    }
}
