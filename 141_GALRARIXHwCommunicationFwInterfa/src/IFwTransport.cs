/*
 * Low-level transport that writes and reads strings, with a wait handle for receiving.
 */
using System.Threading;

namespace GALRARIX.Hw.Communication.Fw.Interfaces
{
    public interface IFwTransport
    {
        int Write(string msg);
        string Read();
        WaitHandle WaitOnReceive { get; }
        
    }
}
