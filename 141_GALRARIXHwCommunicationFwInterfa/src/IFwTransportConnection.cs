/*
 * Opens the transport for a device id at a given baud rate, closes and resets it, and reports
 * availability and open state.
 */
namespace GALRARIX.Hw.Communication.Fw.Interfaces
{
    public interface IFwTransportConnection
    {
        
        IFwTransport FwTransport { get; }
        void OpenWithDeviceId(string deviceId, int baudRate);
        void Close();
        void Reset();
        bool IsAvailable(string deviceId);
        bool IsOpen();
    }

}
